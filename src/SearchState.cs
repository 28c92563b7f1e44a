/// <summary>
/// Four global search states, with NotSearching as the zero default.
/// </summary>
public enum SearchState
{
    NotSearching,
    Searching,
    Found,
    NotFound,
}
