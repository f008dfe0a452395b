using System.Collections.Generic;

namespace MELVILIA.Config
{
    /// <summary>
    /// Shared values of a process (remote_server, host, port, ...) with the provider that creates
    /// its components.
    /// </summary>
    public class DMFEnvironment : Dictionary<string, object>, IDMFEnvironment
    {
        public DMFEnvironment()
        {
            Provider = new ObjectProvider(this);
        }

        public IObjectProvider Provider { get; set; }
    }
}
