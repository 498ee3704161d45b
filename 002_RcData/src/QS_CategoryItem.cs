/*
 * Holds a category name with its extensions and include paths, all read-only. The arrays are kept
 * as passed. ToString returns the name, so lists can show the item directly.
 */
using System.Windows.Interop;

namespace RcData
{
    class QS_CategoryItem
    {
        private string _CategoryName;
		private string[] _CategoryExts;
		private string[] _IncludePaths;

        public override string ToString()
        {
            return this.CategoryName;
        }

		public string CategoryName
		{
			get { return this._CategoryName; }
		}

		public string[] CategoryExtensions
		{
			get { return this._CategoryExts; }
		}

		public string[] IncludePaths
		{
			get { return this._IncludePaths; }
		}

		public QS_CategoryItem(string CategoryName, string[] Extensions, string[] IncludePaths)
		{
			_CategoryName = CategoryName;
			_CategoryExts = Extensions;
			_IncludePaths = IncludePaths;
		}
    }
}
