/*
 * Declares an empty class with no fields, methods or behavior.
 */
namespace DentedPixel
{
	public class LeanDummy {}
}
