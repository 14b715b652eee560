/// <summary>
/// Six card values, BoneDragon through TaurenSlayer, numbered zero to five.
/// </summary>
public enum eCard
{
    BoneDragon,
    SkeletonWarrior,
    Sniper,
    Spearman,
    Succubus,
    TaurenSlayer,
}
