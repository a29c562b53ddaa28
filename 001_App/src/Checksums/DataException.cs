/*
 * Application exception raised with a fixed message to report bad input data.
 */
using System;

namespace Checksums
{
	class DataException : ApplicationException
	{
		public DataException()
			: base("Data Error")
		{
		}
	}
}
