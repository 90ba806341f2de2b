namespace DradeZa.v3.Models
{
	/// <summary>
	/// Same members and numbers as v2 AccountingOperation.
	/// </summary>
	public enum AccountingOperation
	{
		Insert = 0,
		Append = 1,
		Override = 2,
		Delete = 3
	}

	/// <summary>
	/// Superset of v1 and v2 TaskType: 0–7 keep their numbers and stt_Moving = 8 is added.
	/// </summary>
	public enum TaskType
	{
		/// <summary>
		/// Пусто. Например, тип не сформирован
		/// </summary>
		stt_Undefined = 0,
		/// <summary>
		/// Подготовка
		/// </summary>
		stt_Preparing = 1,
		/// <summary>
		/// Выполнение
		/// </summary>
		stt_ExecutingWaiting = 2,
		/// <summary>
		/// Отгрузка
		/// </summary>
		stt_Shipment = 3,
		/// <summary>
		/// Приёмка
		/// </summary>
		stt_Storing = 4,
		/// <summary>
		/// Учет
		/// </summary>
		stt_Accounting = 5,
		/// <summary>
		/// Возврат
		/// </summary>
		stt_Returning = 6,
		/// <summary>
		/// Размещение резерва
		/// </summary>
		stt_ReserveAllocation = 7,
		/// <summary>
		/// Перемещение
		/// </summary>
		stt_Moving = 8
	}

	/// <summary>
	/// Names and numbers are identical to v1 and v2 TaskStatus.
	/// </summary>
	public enum TaskStatus
	{
		/// <summary>
		/// Состояние не определиво (почему такое может быть?)
		/// </summary>
		sts_Undefined = 0,
		/// <summary>
		/// В плане (иконка Pipeline)
		/// </summary>
		sts_InPlan = 1,
		/// <summary>
		/// Создано назначение
		/// </summary>
		sts_Prepared = 2,
		/// <summary>
		/// В работе
		/// </summary>
		sts_InWork = 3,
		/// <summary>
		/// Пауза
		/// </summary>
		sts_Pause = 4,
		/// <summary>
		/// Выполнено частично
		/// </summary>
		sts_PartDone = 5,
		/// <summary>
		/// Выполнено
		/// </summary>
		sts_Done = 6,
		/// <summary>
		/// Закрыто
		/// </summary>
		sts_Closed = 7
	}
}
