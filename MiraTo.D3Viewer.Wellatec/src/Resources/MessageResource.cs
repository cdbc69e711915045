/*
 * Looks up a named string in the assembly's embedded Message resources, building a new
 * ResourceManager on each call.
 */
using System;
using System.Reflection;
using System.Resources;

namespace MiraTo.D3Viewer.Wellatec.Resources
{
	public sealed class MessageResource
	{
		private const string ResourceName = "MiraTo.D3Viewer.Wellatec.Resources.Message";

		public static string GetMessage( string _name )
		{
			ResourceManager manager = new ResourceManager( ResourceName, Assembly.GetExecutingAssembly() );
			return ( String )manager.GetObject( _name );
		}
	}
}
