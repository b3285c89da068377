/*
 * Passes a caller-supplied byte array, named salt, to a generator to fill.
 */
namespace DatabaseManagement.Wrappers;

internal interface IRandomNumberGeneratorWrapper
{
    void GetBytes(byte[] salt);
}
