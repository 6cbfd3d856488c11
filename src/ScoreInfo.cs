/*
 * For each row of a data set, computes the lowest weighted binary entropy reachable by splitting
 * that row's group-1 and group-2 values at one cut point in sorted order, and stores it in a
 * single "info" column. The values are sorted twice, with ties broken toward group 1 first and
 * then toward group 2 first, and every cut of both orders is tried. Lower scores mean the two
 * groups separate more cleanly, and 0 means a perfect split.
 */
using System;
using System.Collections;

namespace Zalbetia{
	public class ScoreInfo : Score{
		private struct sValue {
			public int id;
			public double val;
		}
		
		/// <summary>
		/// Sorts by value; equal values put the lower group id first, so group 1 comes before group
		/// 2 on ties.
		/// </summary>
		private class UPUP : IComparer {
			int IComparer.Compare( Object o1, Object o2 ){
				sValue v1 = (sValue) o1;
				sValue v2 = (sValue) o2;
				if( v1.val == v2.val )
					return v1.id.CompareTo(v2.id);
				else
					return v1.val.CompareTo(v2.val);
			}
		}

		/// <summary>
		/// Same value order as UPUP, but equal values put group 2 first, giving the other tie
		/// arrangement.
		/// </summary>
		private class UPDOWN : IComparer {
			int IComparer.Compare( Object o1, Object o2 ){
				sValue v1 = (sValue) o1;
				sValue v2 = (sValue) o2;
				if( v1.val == v2.val )
					return v2.id.CompareTo(v1.id);
				else
					return v1.val.CompareTo(v2.val);
			}
		}

		public ScoreInfo() : base() {
			name = "Info";
		}
		
		public ScoreInfo( ScoreInfo cloneMe ) : base( cloneMe ){
			name = "Info";
		}

		public ScoreInfo( string fileName ) : base( fileName ){
			name = "Info";
		}

		public ScoreInfo Copy(){
			return new ScoreInfo( this );
		}

		/// <summary>
		/// Binary entropy in bits, taken as log10 ratios for base 2. Inputs of 0 and 1 return 0 to
		/// avoid the log of zero. For example, 0.5 gives 1, the maximum.
		/// </summary>
		private double Entropy( double x ){
			if( x == 1 || x == 0 ) return 0;
			return -x * Math.Log10( x ) / Math.Log10( 2.0 )	// base-2
				   - ( 1.0 - x ) * Math.Log10( 1.0 - x )/ Math.Log10( 2.0 );
		}

		public override void GenerateScores( IDataSet dataset, DataGrouping grouping ){
			GenerateScores( dataset, grouping, 1 );
		}

		/// <summary>
		/// Any failure clears the partial scores and rethrows with the data set name appended.
		/// </summary>
		public override void GenerateScores( IDataSet dataset, DataGrouping grouping, int kFold ){
			try{ 
				Clear();
				name		= "Info";

				// a little bit of data checking
				ArrayList uniqueGroups = grouping.GetUniqueGroups();
				if( !( uniqueGroups.Contains( 1 ) && uniqueGroups.Contains( 2 ) ) ){
					throw new Exception( "\n  There must be two groups present to generate scores!" );
				}
				AddColumn( "info" );

				for( int row = 0; row < dataset.NumRows; row++ ){
					ArrayList sort	= new ArrayList( dataset.NumCols );
					double P, E1, E2, Eentropy;
					// 1.0 is the largest possible weighted binary entropy, so any cut can only
					// lower it; a row with fewer than two usable values keeps 1.0.
					double minE		= 1.0;
					int UP			= 0;
					int DOWN		= 0;
					int up			= 0;
					int down		= 0;	
					int total;
					int c;
					AddRow( dataset.GetRowId( row ) );				

					// build a sortable sValue array
					for( c = 0; c < dataset.NumCols; c++ ){
						sValue val;
						val.id = grouping.GetGroup( dataset.GetColumnName( c ) );
						val.val = dataset.GetDataPoint( row, c );
						// NaN values are skipped, and only group 1 and 2 samples are sorted, so
						// total counts every sorted value.
						if( !double.IsNaN( val.val ) ){
							if( val.id == 1 ){
								sort.Add( val );
								UP++;
							}
							else if( val.id == 2 ){
								sort.Add( val );
								DOWN++;
							}
						}
					}

					// up-up sort
					sort.Sort( new UPUP() );
					total		= UP + DOWN;
					ArrayList otherSort = new ArrayList( sort );
					otherSort.Sort( new UPDOWN() );

					// Cut i puts the first i sorted values on the left. For example, group 1
					// values 1,2 and group 2 values 3,4 give, at i=2, up=2, E1=1, E2=0 and an
					// entropy of 0.
					for( int i = 1; i < total; i++ ){
						if( ((sValue) sort[i-1]).id == 1 )		up++;
						if( ((sValue) otherSort[i-1]).id == 1 )	down++;

						// P weights the left side by its share of the values; E1 and E2 are the
						// group-1 fractions on the left and right.
						P = (double) i / (double) total;
						E1 = (double) up / (double) i;
						E2 = (double)( UP - up ) / (double)(total - i);
						Eentropy = P*Entropy( E1 ) + (1.0-P)*Entropy( E2 );
						if( Eentropy < minE ){
							minE = Eentropy;
						}

						// The same cut is evaluated on the order that puts group 2 first among
						// ties, so both tie arrangements are tried.
						P		 = (double) i / (double) total;
						E1		 = (double) down / (double) i;
						E2		 = (double)( UP - down ) / (double) (total - i);
						Eentropy = P*Entropy( E1 ) + (1.0-P)*Entropy( E2 );
						if( Eentropy < minE ){
							minE = Eentropy;
						}
					}					
					SetDataPoint( row, 0, minE );
				}
			}
			catch( Exception err ){
				Clear();
				throw new Exception( err.Message + 
									"\n  Info Score generation failed with DataSet `" + 
									dataset.Name + "'!" );
			}
		}
	}
}
