namespace MELVILIA.Config
{
  /// <summary>
  /// Состояние сервиса обработки
  /// </summary>
  public enum ServiceStatus
  {
    /// <summary>
    /// Обрабатывает запрос
    /// </summary>
    ServiceBusy = 1,
    /// <summary>
    /// Свободен, нет обрабатываемого запроса
    /// </summary>
    ServiceFree
  }
}
