using System.Globalization;
using Evberen.Utility.Exceptions;
using Evberen.Utility.MultiLanguage;
using Xunit;

namespace Evberen.Tests.Utility
{
	public class MultiLanguageTests
	{
		[Fact]
		public void StringIsLookedUpInTheChosenLanguage()
		{
			MultiLanguageManager.BaseAssembly = typeof(EvberenExceptionHandler).Assembly;
			MultiLanguageManager manager = MultiLanguageManager.Instance;
			try
			{
				manager.Language = (CultureInfo)manager.GetLanguages()["de"];
				Assert.Equal("Die Version hat ein falsches Format.", WrongVersionFormatException.NewWrongVersionFormatException().Message);
				manager.Language = (CultureInfo)manager.GetLanguages()["en"];
				Assert.Equal("The version has a wrong format.", manager.GetResourceString(typeof(WrongVersionFormatException), "err_WrongVersionFormat"));
			}
			finally
			{
				manager.Language = null;
			}
		}
	}
}
