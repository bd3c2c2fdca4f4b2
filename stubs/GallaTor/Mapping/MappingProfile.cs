// Stand-in for GallaTor, the maker's data framework: the base of a mapping profile.
using System.Collections;

namespace GallaTor.Mapping;

/// <summary>
/// Either mode maps TSource to TDest through ProcessMap and back through ProcessMapBack.
/// </summary>
public enum ProfileMode
{
    AutoNotSymmetrical,
    Bidirectional
}

public abstract class MappingProfile<TSource, TDest> : IMappingProfile
{
    /// <summary>
    /// The stand-in maps both ways whatever the mode.
    /// </summary>
    protected MappingProfile(ProfileMode mode)
    {
    }

    Type IMappingProfile.Source => typeof(TSource);

    Type IMappingProfile.Destination => typeof(TDest);

    Mapper? IMappingProfile.Mapper { get; set; }

    private Mapper Mapper => ((IMappingProfile)this).Mapper ?? throw new InvalidOperationException("The profile is used outside a mapper.");

    object IMappingProfile.MapForward(object source) => ProcessMap(Mapper, (TSource)source)!;

    object IMappingProfile.MapBack(object source) => ProcessMapBack(Mapper, (TDest)source)!;

    protected abstract TDest ProcessMap(IMapper mapper, TSource src);

    protected abstract TSource ProcessMapBack(IMapper mapper, TDest src);

    /// <summary>
    /// A new model whose Id is the source mapped to TId, and whose other writable properties take
    /// the source property of the same name (case ignored) where its value fits: as it is, a
    /// DateTime for a DateOnly, or through a profile (a nested entity, a list of entities). What
    /// differs in name or type is left to the profile.
    /// </summary>
    protected TModel BuildDataModel<TId, TModel>(object source) where TModel : new()
    {
        var model = new TModel();
        var sourceProperties = source.GetType().GetProperties()
            .Where(p => p.CanRead)
            .GroupBy(p => p.Name, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);

        foreach (var property in typeof(TModel).GetProperties().Where(p => p.CanWrite))
        {
            if (property.Name == "Id")
                property.SetValue(model, Mapper.Map<TId>(source));
            else if (sourceProperties.TryGetValue(property.Name, out var sourceProperty)
                     && TryConvert(sourceProperty.GetValue(source), sourceProperty.PropertyType, property.PropertyType, out var value))
                property.SetValue(model, value);
        }
        return model;
    }

    private bool TryConvert(object? value, Type sourceType, Type target, out object? result)
    {
        result = value;
        if (value is null)
            return !target.IsValueType || Nullable.GetUnderlyingType(target) is not null;
        if (target.IsInstanceOfType(value))
            return true;
        if (value is DateTime date && (Nullable.GetUnderlyingType(target) ?? target) == typeof(DateOnly))
        {
            result = DateOnly.FromDateTime(date);
            return true;
        }
        if (value is IEnumerable items && sourceType.IsGenericType && target.IsGenericType
            && target.GetGenericTypeDefinition() == typeof(List<>)
            && Mapper.CanMap(sourceType.GetGenericArguments()[0], target.GetGenericArguments()[0]))
        {
            var list = (IList)Activator.CreateInstance(target)!;
            foreach (var item in items)
                list.Add(Mapper.Map(item, target.GetGenericArguments()[0]));
            result = list;
            return true;
        }
        if (!Mapper.CanMap(value.GetType(), target))
            return false;
        result = Mapper.Map(value, target);
        return true;
    }
}
