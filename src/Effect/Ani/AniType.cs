/*
 * Kinds of effect properties an animation can drive; Max equals 16, the count before it.
 */
namespace EffectSys
{
	public enum AniType : int
	{
		Pos = 0,
		PosX,
		PosY,
		PosZ,
		Scale,
		ScaleX,
		ScaleY,
		ScaleZ,
		Rot,
		Rate,
		Alpha,
		UV,
		TexScale,
		TexOffset,
		Active,
		Event,
		Max
	}
}
