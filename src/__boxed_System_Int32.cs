/// <summary>
/// Holds one int in a public field, m_value, inside a reference type.
/// </summary>
internal class __boxed_System_Int32
{
	public int m_value;
	public __boxed_System_Int32()
	{
	}
}
