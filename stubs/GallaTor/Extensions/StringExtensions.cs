// Stand-in for GallaTor, the maker's data framework: string helpers.
namespace GallaTor.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Folds a multi-line SQL text onto one line.
    /// </summary>
    public static string Flatten(this string text)
        => string.Join(" ", text.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries));
}
