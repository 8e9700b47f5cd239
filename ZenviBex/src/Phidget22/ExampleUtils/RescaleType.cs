/*
 * Declares a two-member enum; POSITION is 0, so it is the default value of any unset field.
 */
namespace Phidget22.ExampleUtils
{
	public enum RescaleType
	{
		POSITION,
		VELOCITY
	};
}
