/*
 * Owns one ShopNotificationContentsData created in the constructor; Data returns that same
 * instance every time.
 */
namespace ElleLin
{
	public class ShopNotificationContentRepository
	{
		ShopNotificationContentsData _data;

		public ShopNotificationContentRepository()
		{
			_data = new ShopNotificationContentsData();
		}

		public ShopNotificationContentsData Data
		{
			get
			{
				return _data;
			}
		}
	}
}
