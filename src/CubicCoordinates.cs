/*
 * Cube hex coordinate built from two axial values, with Z set so that X+Y+Z is 0. The constructor
 * computes the world position once; coordinates cannot change after construction. Equality
 * compares X and Y only.
 */
using UnityEngine;

[System.Serializable]
public class CubicCoordinates {

	public readonly int X;
	public readonly int Y;
	public readonly int Z;

	readonly float WidthMultiplier = Mathf.Sqrt (3) / 2;
	readonly float HeightMultiplier = 0.717f;
	readonly float factor = 1.1f;

	float m_Radius = 1f;
	float m_Height;
	float m_Width;
	float m_Horizontal_spacing;
	float m_Vertical_spacing;

	Vector3 m_Position;

	public CubicCoordinates (int x, int y) {
		X = x;
		Y = y;
		Z = -(x + y);

		m_Height = m_Radius * 2;
		m_Width = WidthMultiplier * m_Height;
		m_Horizontal_spacing = m_Width * factor;
		m_Vertical_spacing = m_Height * HeightMultiplier * factor;

		// Example: with radius 1, height is 2, width is about 1.732, horizontal spacing about
		// 1.905 and vertical spacing about 1.577. Cell (1,2) is placed at about (3.81, 3.155); the
		// Y/2 term shifts each row by half a cell.
		m_Position = new Vector3 (m_Horizontal_spacing * (X + Y / 2.0f) , m_Vertical_spacing * Y, 0 );
	}

	public Vector3 Position {
		get { 
			return m_Position;
		}
	}

	public bool IsEqual (CubicCoordinates obj) {  
		return X == obj.X && Y == obj.Y;
	}

	/// <summary>
	/// Compares the integer coordinates with the float components of the vector.
	/// </summary>
	public bool IsEqual (Vector2 pos) {  
		return X == pos.x && Y == pos.y;
	}

	public override string ToString () {
		return X + " " + Y;
	}
}
