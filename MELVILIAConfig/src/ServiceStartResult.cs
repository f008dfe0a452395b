namespace MELVILIA.Config
{
  /// <summary>
  /// Результат операции старта сервиса диспетчеризации
  /// </summary>
  public enum ServiceStartResult
  {
    /// <summary>
    /// Unknown is minus one, so OK gets zero and NoFreePort one.
    /// </summary>
    Unknown = -1,
    OK,
    NoFreePort
  }
}
