// Stand-in for GallaTor, the maker's data framework: the entity markers.
namespace GallaTor.Domain.Entities;

/// <summary>
/// A stored row: its columns are its public scalar properties that are not marked FieldIgnored.
/// </summary>
public interface IEntity;

/// <summary>
/// The key of a stored row: the properties it declares are the key columns.
/// </summary>
public interface IEntityKey;

/// <summary>
/// A property that is held in memory only and is no stored column.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class FieldIgnoredAttribute : Attribute;
