namespace MELVILIA.Config
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Creates components by type name or Type, optionally with constructor arguments and a custom
	/// environment.
	/// </summary>
	public interface IObjectProvider
	{
		IDMFEnvironment Env { get; }

		// Получение объекта методами класса CObjectProvider без задания оболочки.
		object GetObject(string object_type);
		object GetObject(Type object_type);
		/// <summary>
		/// The param array supplies the values passed when the object is created.
		/// </summary>
		object GetObject(Type object_type, params object[] param);
		object GetObject(Type object_type, object[] param, Dictionary<string, object> customEnvironment);

		// Попытка зарегистрировать метод GetObject как создатель
		// указанного типа с указанным списком аргументов.
		void AddSimpleType(Type name, string ForActive, object[] active_params, string remote, bool create_once);

		// На сервере можно установить флаг, чтобы отключить обращения к другим серверам
		bool OnlyLocal { get; set; }

		bool UseInternalConfig { get; set; }
		string MainServiceAddr { get; set; }

		// Запрос перед любыми GetObject на конкретном сервере
		void Reset(string remoteServerAddr);
	}
}
