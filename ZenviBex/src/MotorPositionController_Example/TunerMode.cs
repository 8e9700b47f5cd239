/*
 * Declares a two-member enum in which POSITION is 0 and VELOCITY is 1.
 */
namespace MotorPositionController_Example
{
	public enum TunerMode
	{
		POSITION,
		VELOCITY
	};
}
