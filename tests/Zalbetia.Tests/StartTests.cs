/*
 * Building the main form with no state must load its icon and five menus.
 */
using System.Windows.Forms;
using Xunit;

namespace Zalbetia.Tests
{
	public class StartTests
	{
		[Fact]
		public void MainFormLoadsItsResources()
		{
			using (formWFCCM form = new formWFCCM())
			{
				Assert.NotNull(form.Icon);
				Assert.Equal(5, form.Menu.MenuItems.Count);
			}
		}
	}
}
