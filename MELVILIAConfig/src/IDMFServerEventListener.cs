namespace MELVILIA.Config
{
	using System.Net.Sockets;

	/// <summary>
	/// Сервер вызывает методы при событиях старта/стопа
	/// </summary>
	public interface IDMFServerEventListener
	{
		/// <summary>
		/// Вызывается после старта сервера
		/// </summary>
		void AfterServerStart();
		/// <summary>
		/// Вызывается перед остановкой сервера
		/// </summary>
		void BeforeServerStop();
	}
}
