/*
 * Keeps a cleaned name: AlphaManager.Prefix is removed and each run of spaces or hyphens becomes
 * one underscore, so "big - wall" gives "big_wall". FullName puts the prefix back.
 */
using System.Text.RegularExpressions;

namespace Alpha_Build.Kernel.Arrangement
{
	public class ProxyMetaData
	{
		public string Core;
		
		public ProxyMetaData(string t)
		{
			Update(t);
		}
		
		public void Update(string t)
		{
			t = t.Replace(AlphaManager.Prefix, "");
			t = Regex.Replace(t, @"[\s-]+", "_");
			Core = t;
		}
		public override string ToString() => Core;
		public string FullName => AlphaManager.Prefix + this;
		public ProxyMetaData(string core, string x, string y)
		{
			Core = core;
		}
	}
}
