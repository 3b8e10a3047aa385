public enum AttackType
{
    // Choose one from FBX file
    Blade,
    Claw,
    Magic,
    Arrow,
    /// <summary>
    /// Melee is an alias of Blade; both hold 0 and compare equal.
    /// </summary>
    Melee = Blade,
}
