// Stand-in for GallaTor, the maker's data framework: the mapper's contract.
using System.Collections;

namespace GallaTor.Mapping;

public interface IMapper
{
    /// <summary>
    /// Maps the source to T through the profile that joins their types; null gives null.
    /// </summary>
    T Map<T>(object? source);

    List<T> MapList<T>(IEnumerable source);
}
