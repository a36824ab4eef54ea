using UnityEngine;
using System.Collections.Generic;

// Cube - cube side parent class
public class CubeSide : MonoBehaviour {

	//Side number of side on witch this class instance assign
	//Count from front side as zero
     public int SideNumber;
	//Two-dimensional upper left-hand corner array of 
	//Count for side when front of side to player eyes look
	public List<List<GFigure>> rows;

    #region Methods

	//Get up side figures of side
    public List<GFigure> getUpFigures ( )
    {
        if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
	return rows[0];
    }

	//Get down side figures of side
    public List<GFigure> getDownFigures ( )
    {
        if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
	return rows[rows.Count - 1];
    }

	//Get left side figures of side
    public List<GFigure> getLeftFigures ( )
    {
           if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
		List<GFigure> result = new List<GFigure>();
		for ( int i = 0 ; i < rows.Count; i++ )
		{
			result.Add( rows[i][0] );
		}

		return result;
    }

	//Get right side figures of side
	public List<GFigure> getRightFigures ( )
    {
        if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
		List<GFigure> result = new List<GFigure>();
		for ( int i = 0 ; i < rows.Count; i++ )
		{
			result.Add( rows[i][rows[i].Count - 1] );
		}

		return result;
    }

	//Get figures from specified column
    public List<GFigure> getColumnFigures(  int ColumnIndex )
    {
         if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
	    List<GFigure> result = new List<GFigure>();
		for ( int i = 0 ; i < rows.Count; i++ )
		{
			result.Add( rows[i][ColumnIndex] );
		}

		return result;
    }

	//Get figures from specified row
    public List<GFigure> getRowFigures(int RowIndex)
    {

		if (rows == null ) 
		{
			return null;
		}
		if ( rows.Count == 0 )
		{
			return null;
		}
	
	    return rows[RowIndex];
        
    }
    #endregion
}
