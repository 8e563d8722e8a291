/*
 * Holds a file name and a centering flag, set once by the constructor and exposed read-only.
 */
namespace PriraTor
{
	public class StlProperties
	{
		string m_filename;
		bool m_center;
		public StlProperties(string filename, bool center)
		{
			m_filename = filename;
			m_center = center;
		}

		public string FileName => m_filename;
		public bool Center => m_center;
	}
}
