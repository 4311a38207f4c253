namespace ZZDefinition
{
	/// <summary>A plain-class singleton, made on first use.</summary>
	public class ZZGlobalSingletonData<T> where T : class, new()
	{
		private static T instance_;

		public static T Instance
		{
			get
			{
				if (instance_ == null)
				{
					instance_ = new T();
				}
				return instance_;
			}
		}
	}
}
