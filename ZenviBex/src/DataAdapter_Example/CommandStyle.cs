/*
 * Declares a two-member enum, SINGLE then BATCH, which take the implicit values 0 and 1.
 */
namespace DataAdapter_Example

{
	public enum CommandStyle
	{
		SINGLE,
		BATCH
	};
}
