using System;

namespace MELVILIA.Config
{
    /// <summary>
    /// A service as the dispatcher reports it: where it listens, its name and what it is for.
    /// </summary>
    [Serializable]
    public class ServiceDescription
    {
        public ServiceDescription(ZEndPoint address, string name, ServicePurpose purpose)
        {
            Address = address;
            Name = name;
            Purpose = purpose;
        }

        public ZEndPoint Address { get; private set; }

        public string Name { get; private set; }

        public ServicePurpose Purpose { get; private set; }
    }
}
