namespace DRAMEVAN.Reporting.Client.Updater.Properties
{
	/// <summary>
	/// Ресурсы программы обновления (изображения кнопок и заставки).
	/// </summary>
	internal class Resources
	{
		private static global::System.Resources.ResourceManager resourceMan;

		internal static global::System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new global::System.Resources.ResourceManager("DRAMEVAN.Reporting.Client.Updater.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static System.Drawing.Bitmap close_24
		{
			get { return (System.Drawing.Bitmap)ResourceManager.GetObject("close_24"); }
		}

		internal static System.Drawing.Bitmap ok_24
		{
			get { return (System.Drawing.Bitmap)ResourceManager.GetObject("ok_24"); }
		}

		internal static System.Drawing.Bitmap dramevan_update_64
		{
			get { return (System.Drawing.Bitmap)ResourceManager.GetObject("dramevan_update_64"); }
		}
	}
}
