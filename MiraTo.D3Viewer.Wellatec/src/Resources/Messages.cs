/*
 * Exposes each user-facing message as a static property that reads the resource string whose key
 * equals the property's name. Nothing is cached: each read goes through MessageResource again, so
 * the text follows whatever that lookup returns at the time.
 */
using System.Resources;

namespace MiraTo.D3Viewer.Wellatec.Resources
{
	public sealed class Messages
	{
		public static string ErrMultiBoot
		{
			get { return MessageResource.GetMessage( "ErrMultiBoot" ); }
		}

		public static string ErrNotFoundFile
		{
			get { return MessageResource.GetMessage( "ErrNotFoundFile" ); }
		}

		public static string ErrApplication
		{
			get { return MessageResource.GetMessage( "ErrApplication" ); }
		}

		public static string ErrNotSupportedFile
		{
			get { return MessageResource.GetMessage( "ErrNotSupportedFile" ); }
		}

		public static string ErrLoadFile
		{
			get { return MessageResource.GetMessage( "ErrLoadFile" ); }
		}

		public static string ErrCopyBitmap
		{
			get { return MessageResource.GetMessage( "ErrCopyBitmap" ); }
		}

		public static string TitlePrintPreview
		{
			get { return MessageResource.GetMessage( "TitlePrintPreview" ); }
		}
	}
}
