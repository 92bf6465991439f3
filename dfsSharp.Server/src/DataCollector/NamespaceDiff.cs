using System.Collections.Specialized;
using renvaTix.Server.DataCollector;

namespace dfsSharp.Server.DataCollector
{
	/// <summary>
	/// Summary description for NamespaceDiff.
	/// </summary>
	public class NamespaceDiff
	{
		public NamespaceDiff()
		{
		}

		// returns entries that are missing from dst collection
		// doesn't take subsets into account
		private static void CompareStringCollections(StringCollection src, StringCollection dst, out StringCollection missingLines)
		{
			// add all items in destination table into a hash table
			StringDictionary dict = new StringDictionary();
			// StringDictionary.Add throws on a duplicate key, so a dst collection holding the same
			// line twice fails the compare.
			foreach(string s in dst)
			{
				dict.Add(s, null);
			}

			// whichever src items are not present in my hash table are
			// missing from dst collection
			missingLines = new StringCollection();
			foreach(string s in src)
			{
				if(!dict.ContainsKey(s))
				{
					missingLines.Add(s);
				}
			}
		}
		// diff two namespaces
		public static void Diff(INamespaceRootObject srcRoot, INamespaceRootObject dstRoot, out StringCollection targetsMissingFromDest, out StringCollection targetsExtraInDest)
		{

			StringCollection srcLines = NISNamespaceConverter.NamespaceAsStringCollection(srcRoot);
			StringCollection dstLines = NISNamespaceConverter.NamespaceAsStringCollection(dstRoot);
			CompareStringCollections(srcLines, dstLines, out targetsMissingFromDest);
			CompareStringCollections(dstLines, srcLines, out targetsExtraInDest);
		}

	}
}
