/*
 * Keeps a prototype's name without AlphaManager.Prefix and adds the prefix back for FullName.
 */
namespace Alpha_Build.Kernel.Arrangement;

public class PrototypeMetaData
{
	public string Core;

	public PrototypeMetaData(string t)
	{
		Update(t);
	}

	public void Update(string t)
	{
		// Removes every occurrence of the prefix, not only a leading one.
		t = t.Replace(AlphaManager.Prefix, "");
		Core = t;
	}


	public override string ToString() => Core;

	public PrototypeMetaData(string core, string x, string y)
	{
		Core = core;
	}

	public string FullName => AlphaManager.Prefix + ToString();
}
