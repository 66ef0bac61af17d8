/*
 * Holds an empty internal class with only a parameterless constructor.
 */
namespace Agilent.Api.N6030A.Pci
{
	internal class QStatusChecker
	{
		public QStatusChecker()
		{
		}


	}
}
