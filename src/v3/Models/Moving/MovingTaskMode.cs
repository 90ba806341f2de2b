namespace DradeZa.v3.Models.Moving
{
	/// <summary>
	/// Explicit numbers keep sent or stored values stable if members are reordered.
	/// </summary>
	public enum MovingTaskMode
	{
		/// <summary>
		/// Сбор => FF->FC
		/// </summary>
		Collect = 0,
		/// <summary>
		/// Распределение => FC->SC
		/// </summary>
		Distribute = 1
	}
}
