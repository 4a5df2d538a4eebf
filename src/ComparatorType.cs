/// <summary>
/// The operator ComparatorUtils applies: a compared with b.
/// </summary>
public enum ComparatorType
{
    Equals,
    NotEquals,
    LessThan,
    LessThanEquals,
    MoreThan,
    MoreThanEquals
}
