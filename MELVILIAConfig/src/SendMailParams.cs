using System;

namespace MELVILIA.Config
{
    /// <summary>
    /// Mail settings that the dispatcher keeps for its services; the station reads none of them.
    /// </summary>
    [Serializable]
    public class SendMailParams
    {
    }
}
