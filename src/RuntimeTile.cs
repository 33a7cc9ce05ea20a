/*
 * Holds the live state of one board cell: the TileModel in it, its position, power and remaining
 * lifetime. Assigning TileModel resets power and lifetime from the model. ResetToEmpty puts back
 * the empty model that was given to the constructor. NetworkedTile converts the state to and from
 * the form sent over the network.
 */
using System;
using System.Text;
using UnityEngine;

[Serializable]
public class RuntimeTile {
	[SerializeField]
	CubicCoordinates m_CubeCordinatePosition;
	[SerializeField]
	TileModel m_TileModel;
	[SerializeField]
	TileModel m_EmptyTile;
	[SerializeField]
	int m_Power;
	[SerializeField]
	int m_TimeUntilDie;
	[SerializeField]
	bool m_IsOnTheBoard;
	[SerializeField]
	bool m_IsActivated;

	public RuntimeTile(TileModel empty) {
		m_EmptyTile = empty;
	}
	
	public bool IsActivated { 
		get{
			return m_IsActivated;
		} 
		set{ 
			m_IsActivated = value;
		}
	}

	public int TimeUntilDie {
		get {
			return m_TimeUntilDie;
		} 

		set {
			m_TimeUntilDie = value;
		}
	}

	public int Power {
		get { 
			return m_Power;
		}
		set {
			m_Power = value;
		}
	}

	public int X {
		get {
			return m_CubeCordinatePosition.X;
		}
	}

	public int Y {
		get {
			return m_CubeCordinatePosition.Y;
		}
	}

	public CubicCoordinates BoardPosition {
		get { 
			return m_CubeCordinatePosition;
		} 

		set {
			m_CubeCordinatePosition = value;
		}
	}

	public TileModel TileModel {
		get { 
			return m_TileModel;
		} 
		set {
			m_TileModel = value;
			if ( value != null ) {
				// Lifetime and power restart from the model every time a model is assigned, so
				// earlier changes to them are overwritten; a null model leaves both unchanged.
				m_TimeUntilDie = (int)value.TimeUntilToDie;
				m_Power = m_TileModel.DefaultPower;
			}
		}
	}

	public bool IsOnTheBoard {
		get {
			return m_IsOnTheBoard;
		}

		set{
			m_IsOnTheBoard = value;
		}
	}

	public bool IsEmpty {
		get {
			// Models with an Id below 4 count as empty, so a model must be set before this is
			// read.
			return m_TileModel.Id < 4;
		}
	}

	public override string ToString( ) {
		StringBuilder builder = new StringBuilder( );
		builder.Append( "Model: " + TileModel);
		builder.Append( "Power: " + Power);
		builder.Append( "X: " + X + ", Y: " + Y);
		return builder.ToString( );
	}

	public void ResetToEmpty( ) {
		this.TileModel = m_EmptyTile;
	}
	
	public bool DecrementDeathCounter( ) {

		// Permanent tiles never count down. Otherwise, starting from 2, the first call leaves 1
		// and returns false and the second leaves 0 and returns true. Later calls go negative and
		// return false.
		if ( this.TileModel.TimeUntilToDie != TemporalType.Permanent ) {
			m_TimeUntilDie --;
			if ( m_TimeUntilDie == 0 ) {
				return true;
			}
		}

		return false;
	}

	public RuntimeTile GetCopy( ) {
		// The initializer sets the model field directly rather than through the property, so the
		// copied Power and TimeUntilDie are not reset from the model.
		return new RuntimeTile(m_EmptyTile) {
			m_TileModel = this.TileModel,
			BoardPosition = this.BoardPosition,
			IsOnTheBoard = this.IsOnTheBoard,
			Power = this.Power,
			TimeUntilDie = this.TimeUntilDie
		};
	}

	public NetworkedTile NetworkedTile {
		get {
			return new NetworkedTile {
				BoardPosition = new Vector2(this.BoardPosition.X, this.BoardPosition.Y),
				ModelId = this.m_TileModel.Id,
				Power = m_Power,
				TimeUntilDie = m_TimeUntilDie
			};
		}

		set {
			// Position components are truncated to int. Only position, power and lifetime are
			// taken from the value; the model stays as it is.
			this.BoardPosition = new CubicCoordinates((int)value.BoardPosition.x, 
																				(int) value.BoardPosition.y);
			this.Power = value.Power;
			this.TimeUntilDie = value.TimeUntilDie;
		}
	}
}
