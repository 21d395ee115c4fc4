using System;

namespace Alpha_Build.Components.JSON
{
	/// <summary>
	/// Thrown when no layer manager can be had to encode a definition's layers.
	/// </summary>
	public class NoLayerException : Exception
	{
		public NoLayerException() : base("No layer manager to encode the layers with.")
		{
		}
	}
}
