/// <summary>
/// Damped spring maths for smooth, bouncy motion.
/// </summary>
public static class Springy
{
	/// <summary>
	/// Moves x (with velocity v) one time step dt towards target on a damped spring
	/// of damping ratio zeta and angular frequency omega (implicit Euler, stable for any dt).
	/// </summary>
	public static void Spring(ref float x, ref float v, float target, float zeta, float omega, float dt)
	{
		float f = 1.0f + 2.0f * dt * zeta * omega;
		float oo = omega * omega;
		float hoo = dt * oo;
		float hhoo = dt * hoo;
		float detInv = 1.0f / (f + hhoo);
		float detX = f * x + dt * v + hhoo * target;
		float detV = v + hoo * (target - x);
		x = detX * detInv;
		v = detV * detInv;
	}
}
