using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;

namespace MELVILIA.Config
{
    /// <summary>
    /// Creates the components of an environment. A remote interface, named in the Interfaces
    /// section of the current configuration (ifaces.config) with its object URI, is got as a
    /// proxy at tcp://remote_server/uri; IChannel with a property table and a sink provider gives
    /// a TCP client channel; any other type is created with the arguments given.
    /// </summary>
    public class ObjectProvider : IObjectProvider
    {
        private readonly Dictionary<Type, string> _RemoteUris = new Dictionary<Type, string>();

        public ObjectProvider(IDMFEnvironment env)
        {
            Env = env;
        }

        public IDMFEnvironment Env { get; private set; }

        public bool OnlyLocal { get; set; }

        public bool UseInternalConfig { get; set; }

        public string MainServiceAddr { get; set; }

        public object GetObject(string object_type)
        {
            return GetObject(Type.GetType(object_type, true));
        }

        public object GetObject(Type object_type)
        {
            return GetObject(object_type, new object[0], null);
        }

        public object GetObject(Type object_type, params object[] param)
        {
            return GetObject(object_type, param, null);
        }

        public object GetObject(Type object_type, object[] param, Dictionary<string, object> customEnvironment)
        {
            if (object_type == typeof(IChannel))
            {
                return new TcpClientChannel((IDictionary)param[0], param.Length > 1 ? param[1] as IClientChannelSinkProvider : null);
            }

            string uri;
            if (!_RemoteUris.TryGetValue(object_type, out uri))
            {
                uri = CurrentConfig.Config.GetValue("Interfaces/Interface[@name='" + object_type.FullName + "']", "uri");
            }
            if (!string.IsNullOrEmpty(uri))
            {
                if (OnlyLocal)
                {
                    throw new InvalidOperationException("Remote objects are switched off: " + object_type.FullName);
                }
                IDictionary<string, object> env = customEnvironment ?? (IDictionary<string, object>)Env;
                object server;
                if (!env.TryGetValue("remote_server", out server))
                {
                    server = MainServiceAddr;
                }
                return Activator.GetObject(object_type, "tcp://" + server + "/" + uri);
            }

            object obj = Activator.CreateInstance(object_type, param);
            IObjectWithMELVILIAEnvironment withEnv = obj as IObjectWithMELVILIAEnvironment;
            if (withEnv != null)
            {
                withEnv.Env = Env;
            }
            return obj;
        }

        /// <summary>
        /// Serves the type as a remote object at the given URI, ahead of the configuration.
        /// </summary>
        public void AddSimpleType(Type name, string ForActive, object[] active_params, string remote, bool create_once)
        {
            _RemoteUris[name] = remote;
        }

        public void Reset(string remoteServerAddr)
        {
            Env["remote_server"] = remoteServerAddr;
        }
    }
}
