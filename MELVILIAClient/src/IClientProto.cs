#region Using directives
#endregion

namespace MELVILIA.Client
{
	/// <summary>
	/// IClientProto описывает интерфейс для реализации методов протоколирующего объекта.
	/// </summary>
	public interface IClientProto
	{
		/// <summary>
		/// Процедура добавления строки к протоколу.
		/// </summary>
		/// <param name="text">Текст добавляемой строки</param>
		/// <param name="impRes">Определяет важность добавляемой строки</param>
		void AddProtoString(string text, int impRes);

		/// <summary>
		/// Процедура вызывается перед выполнением обращения к серверу.
		/// </summary>
		/// <param name="text">Заголовок добавляемого цикла выполнения</param>
		void StartWriteProto(string text);

		/// <summary>
		/// Процедура вызывается после возвращения из обращения к серверу.
		/// </summary>
		/// <param name="text">Заголовок завершенного цикла выполнения</param>
		void EndWriteProto(string text);
	}
}
