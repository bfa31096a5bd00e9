/*
 * No member is 0, so default(Restore3dCtrsMode) matches no named value. BlockExplosion is -1.
 */
namespace Pelvira.Mc3D
{
	public enum Restore3dCtrsMode
	{
		BlockExplosion = -1,
		ObjectReplacement = 1,
		BlockCreation = 2,
	}
}
