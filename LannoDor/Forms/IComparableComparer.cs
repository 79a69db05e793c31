using System.Collections;
namespace LannoDor.Forms
{
    /// <summary>
    /// Compares two objects through their IComparable implementation.
	/// </summary>
    class IComparableComparer : IComparer
    {			
		
		public IComparableComparer() 
        {}

        public int Compare(object x, object y)
        {
            // Cast the objects to be compared to IComparable type.
			System.IComparable castX = x as System.IComparable;
			// Both values must implement IComparable. The order of the result follows the
			// CompareTo of x alone.
			System.IComparable castY = y as System.IComparable;
            // Calls CompareTo method of the first object.
            return castX.CompareTo(castY);
        }
    }
}
