/*
 * Declares three enum members, STEPPER, DCMOTOR and BLDCMOTOR, which are implicitly numbered 0, 1
 * and 2.
 */
namespace Phidget22.ExampleUtils
{
	public enum Mode
	{
		STEPPER,
		DCMOTOR,
		BLDCMOTOR
	};
}
