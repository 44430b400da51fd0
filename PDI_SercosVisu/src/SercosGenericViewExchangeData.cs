/*
 * Builds an XPath query for one parameter of one object. Setting ParameterToShow fixes the tail;
 * CompleteXpathStatement puts the given id between the fixed head and that tail, stores the result
 * and returns it.
 */
namespace PDI_SercosVisu.SercosVisu
{
	public class SercosGenericViewExchangeData
	{
		private string preFix = "<xpath>//obj[@id= '";
		private string paramToShow;
		public string ParameterToShow
		{
		    get { return this.paramToShow; }
			set 
			{ 
				paramToShow = value;
				// With ParameterToShow "S1" and logadr "7", the result is <xpath>//obj[@id=
				// '7']/par[@pid = 'S1']</xpath>.
				postFix = "']/par[@pid = '" + paramToShow + "']</xpath>";
			}
		}
		private string xpathStatement;
		public string XPathStatement
		{
		    get { return this.xpathStatement; }
			set { this.xpathStatement = value; }
		}
		
		private string postFix;

		public SercosGenericViewExchangeData()
		{
		}

		public SercosGenericViewExchangeData(string param)
		{
			ParameterToShow = param;
		}

		public string CompleteXpathStatement(string logadr)
		{
			XPathStatement = preFix + logadr + postFix;
			return XPathStatement;
		}
	}
}
