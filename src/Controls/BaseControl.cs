/*
 * Declares a Sprite subclass whose only member is a constructor that calls the base constructor.
 */
using System.Xml.Serialization;
using SdlDotNet.Audio;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using SdlDotNet.Graphics.Primitives;
using SdlDotNet.Graphics.Sprites;
using SdlDotNet.Input;
using TrixPlayer.Classes;

namespace TrixPlayer.Controls
{
	public class BaseControl : Sprite
	{
		public BaseControl() : base()
		{
		}
	}
}
