/*
 * Members match the other TunerMode, but it is a separate type, so converting between the two
 * needs a cast.
 */
namespace MotorVelocityController_Example
{
	public enum TunerMode
	{
		POSITION,
		VELOCITY
	};
}
