// Stand-in for GallaTor, the maker's data framework: the mapper built from the profiles of an assembly.
using System.Collections;
using System.Reflection;

namespace GallaTor.Mapping;

public sealed class Mapper : IMapper
{
    private readonly List<IMappingProfile> _profiles;

    public Mapper(Assembly profilesAssembly)
    {
        _profiles = profilesAssembly.GetTypes()
            .Where(t => !t.IsAbstract && typeof(IMappingProfile).IsAssignableFrom(t))
            .Select(t => (IMappingProfile)Activator.CreateInstance(t)!)
            .ToList();
        foreach (var profile in _profiles)
            profile.Mapper = this;
    }

    public T Map<T>(object? source) => source is null ? default! : (T)Map(source, typeof(T));

    public List<T> MapList<T>(IEnumerable source) => source.Cast<object?>().Select(Map<T>).ToList();

    internal object Map(object source, Type destination)
        => (Find(source.GetType(), destination)
            ?? throw new InvalidOperationException($"No mapping profile maps {source.GetType().Name} to {destination.Name}."))(source);

    internal bool CanMap(Type source, Type destination) => Find(source, destination) is not null;

    /// <summary>
    /// Finds the profile by the source type or one of its base types, forward or back.
    /// </summary>
    private Func<object, object>? Find(Type source, Type destination)
    {
        for (Type? type = source; type is not null; type = type.BaseType)
        {
            foreach (var profile in _profiles)
            {
                if (profile.Source == type && profile.Destination == destination)
                    return profile.MapForward;
                if (profile.Destination == type && profile.Source == destination)
                    return profile.MapBack;
            }
        }
        return null;
    }
}

internal interface IMappingProfile
{
    Type Source { get; }

    Type Destination { get; }

    Mapper? Mapper { get; set; }

    object MapForward(object source);

    object MapBack(object source);
}
