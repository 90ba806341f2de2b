/*
 * Names beep sounds by numeric code, with Default as a separate catch-all value.
 */
namespace DradeZa
{
	public enum BeepType
	{
		MB_OK = 0x0,
		MB_ICONERROR = 0x10,
		MB_ICONQUESTION = 0x20,
		MB_ICONWARNING = 0x30,
		MB_ICONINFORMATION = 0x40,
		Default = 0xffff
	}
}
