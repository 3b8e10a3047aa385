/// <summary>
/// Server error codes under their older holder name; the values are MNEErrorCode's.
/// </summary>
public static class VALNOLORErrorCode
{
    public const MNEErrorCode DuplicatePlayerName = MNEErrorCode.DuplicatePlayerName;
}
