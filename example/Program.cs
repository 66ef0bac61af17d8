// Does the host's part: finds the cards, opens a session on the first, reads it a little, closes.
using System;
using Agilent.Api.N6030A;
using Agilent.Api.N6030A.Pci;

internal static class Program
{
    private static void Main()
    {
        // FindResources returns host-API interfaces, and the loop casts each one to PciQResource
        // and its Address to PciQAddress, so a resource of any other type would throw
        // InvalidCastException.
        InternalN6030AResource[] resources = new PciQExplorer().FindResources();

        foreach (PciQResource resource in resources)
        {
            PciQAddress address = (PciQAddress)resource.Address;
            Console.WriteLine("{0}  {1}.{2}.{3}  {4}", resource.DevicePath, address.BusNumber, address.DeviceNumber, address.SlotNumber, resource.Description);
        }

        // With no cards found, nothing is opened, since resources[0] below would throw.
        if (resources.Length == 0)
            return;

        PciQSession session = new PciQSession(((PciQResource)resources[0]).DevicePath);

        try
        {
            Console.WriteLine("U1 revision: 0x{0:X}", session.U1Revision);
            Console.WriteLine("Temperatures: ambient {0} C, Virtex {1} C, Quietus {2} C", session.AmbientTemperature, session.VirtexTemperature, session.QuietusTemperature);
        }
        finally
        {
            session.Close();
        }
    }
}
