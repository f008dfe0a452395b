/*
 * Keeps process-wide configuration in static fields that the static constructor fills with
 * defaults and the two load methods replace. Loading sets Configured, which nothing here resets,
 * and leaves MELVILIAClientConfig untouched.
 */
using System.Net;

namespace MELVILIA.Config
{
    /// <summary>
    /// 获取配置信息
    /// </summary>
    public abstract class CurrentConfig
    {
        private static bool _Configured;

        /// <summary>
        /// 是否已加载Config文件
        /// </summary>
        public static bool Configured => _Configured;

        /// <summary>
        /// 系统配置信息
        /// </summary>
        public static AppConfig MELVILIAConfig;

        /// <summary>
        /// 客户端配置信息
        /// </summary>
        public static ClientConfig MELVILIAClientConfig;

        /// <summary>
        /// 当前配置信息
        /// </summary>
        public static AppConfig Config;

        //初始化为默认值
        static CurrentConfig()
        {
            MELVILIAConfig = new AppConfig();
            // The client config is read once here from its fixed file, and neither load method
            // reloads it.
            MELVILIAClientConfig = new ClientConfig();
            Config = new AppConfig();
        }

        /// <summary>
        /// 获取指定路径的config数据，如果是异步传输，传输文件就不要以绝对路径传输
        /// </summary>
        /// <param name="filename">指定的配置文件</param>
        public static void LoadConfig(string filename)
        {
            MELVILIAConfig = new AppConfig();
            Config = new AppConfig(filename);
            _Configured = true;

            // Enables TLS 1.0, 1.1 and 1.2 for ServicePointManager-based connections made
            // afterwards; LoadConfigFullPath does not set this.
            ServicePointManager.SecurityProtocol =
                SecurityProtocolType.Tls |
                    SecurityProtocolType.Tls11 |
                    SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// 获取指定路径的config数据，文件名为绝对路径
        /// </summary>
        /// <param name="filename">指定的配置文件</param>
        public static void LoadConfigFullPath(string filename)
        {
            MELVILIAConfig = new AppConfig();
            // Differs from LoadConfig only in the extra true argument passed to AppConfig and in
            // not changing the security protocol.
            Config = new AppConfig(filename, true);
            _Configured = true;
        }
    }
}
