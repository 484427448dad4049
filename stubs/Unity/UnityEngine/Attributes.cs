// Stand-in for the engine's attributes (UnityEngine): they only mark the scripts.
using System;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	/// <summary>Marks a method that the networking kit may call from another client.</summary>
	public class RPC : Attribute
	{
	}
}
