/*
 * Assigns fixed integer codes to a set of named error categories.
 */
namespace JsonRPC
{
	public enum JsonRPCErrorId
	{
		Unknown = 0,
		ArgumentInvalid = 1,
		OperationFailed = 2,

		MethodOrInterfaceNotFound = 3,
		SerializationFailed = 4
	}
}
