/// <summary>
/// The level display's particles, named for MenuParticleManager.SpawnParticles.
/// </summary>
public static class LevelUI
{
	public const string LevelParticlesID = "LevelParticles";
}
