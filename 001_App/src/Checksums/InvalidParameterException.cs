/*
 * Application exception raised with a fixed message to report an invalid parameter.
 */
using System;

namespace Checksums
{
	class InvalidParameterException : ApplicationException
	{
		public InvalidParameterException()
			: base("Invalid Parameter")
		{
		}
	}
}
