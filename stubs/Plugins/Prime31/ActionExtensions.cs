// Stand-in for Prime31's Action extension (namespace Prime31): fire() calls the action if anything is subscribed.
using System;

namespace Prime31
{
	public static class ActionExtensions
	{
		public static void fire(this Action handler)
		{
			if (handler != null) handler();
		}
	}
}
