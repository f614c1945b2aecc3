// Stand-in for UnityEngine.Rect (Unity 4 engine, not available here): x/y corner with width and height.
using System.Globalization;

namespace UnityEngine
{
	public struct Rect
	{
		float m_x, m_y, m_width, m_height;

		public Rect(float left, float top, float width, float height)
		{
			m_x = left; m_y = top; m_width = width; m_height = height;
		}

		public float x { get { return m_x; } set { m_x = value; } }
		public float y { get { return m_y; } set { m_y = value; } }
		public float width { get { return m_width; } set { m_width = value; } }
		public float height { get { return m_height; } set { m_height = value; } }

		// Inside when x <= px < x+width and y <= py < y+height.
		public bool Contains(Vector2 point)
		{
			return point.x >= m_x && point.x < m_x + m_width && point.y >= m_y && point.y < m_y + m_height;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_x, m_y, m_width, m_height);
		}
	}
}
