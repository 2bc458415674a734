namespace Helpers
{
    // The damage kinds that the HUD maps to prefabs
    public enum SkillDamageType
    {
        Normal = 0,
        Critical = 1,
        Heal = 2,
    }
}
