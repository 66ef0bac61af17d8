/*
 * Turns the native device list into managed resource objects. FindResources gets a count and a
 * native array from Module.Discover, builds one PciQResource per entry, then passes the array to
 * Module.FreeDeviceList. Each resource copies its entry's path and description into managed
 * strings and wraps bus, device and slot in a PciQAddress. A failed discovery yields an empty
 * array rather than an exception.
 */
namespace Agilent.Api.N6030A.Pci
{
    using Agilent.Api;
    using Agilent.Api.N6030A.Pci.WdmInterOp;
    using System.Collections;
    using System.Runtime.CompilerServices;
    using System.Security.Permissions;

    public class PciQExplorer : InternalN6030AExplorer
    {
        /// <summary>
        /// One resource per card that the driver lists; the list is handed back to the driver as
        /// it came.
        /// </summary>
        public override unsafe InternalN6030AResource[] FindResources()
        {
            uint count = 0;
            _QDeviceInfo* list = null;

            // On a nonzero status, the method returns an empty array without calling
            // FreeDeviceList.
            if (Module.Discover(&count, &list) != 0)
                return new InternalN6030AResource[0];

            InternalN6030AResource[] resources = new InternalN6030AResource[count];

            // The string constructor copies each native character buffer, so the resources keep
            // their text after the list is freed. Each resource gets its own empty Hashtable.
            for (int i = 0; i < count; i++)
                resources[i] = new PciQResource(new string(list[i].DevicePath), list[i].BusNumber, list[i].DeviceNumber, list[i].SlotNumber, new string(list[i].LocationDescription), new Hashtable());

            // This call must follow the loop, because the loop reads entries from list.
            Module.FreeDeviceList((int)count, &list);

            return resources;
        }
    }

    public class PciQResource : InternalN6030AResource
    {
        private string _DevicePath;
        private PciQAddress _Address;
        private string _Description;
        private Hashtable _Properties;

        public PciQResource(string devicePath, int busNumber, int deviceNumber, int slotNumber, string locationDescription, Hashtable properties)
        {
            this._DevicePath = devicePath;
            this._Address = new PciQAddress(busNumber, deviceNumber, slotNumber);
            this._Description = locationDescription;
            this._Properties = properties;
        }

        public virtual Address Address
        {
            get
            {
                return this._Address;
            }
        }

        public virtual string Description
        {
            get
            {
                return this._Description;
            }
        }

        public virtual Hashtable Properties
        {
            get
            {
                return this._Properties;
            }
        }

        public string DevicePath
        {
            get
            {
                return this._DevicePath;
            }
        }
    }
}
