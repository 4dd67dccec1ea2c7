/*
 * Handler for SmallXmlParser that reads a link URL from an a element and the src of an img element
 * inside it. Later matches overwrite earlier ones. Callbacks other than start and end element do
 * nothing.
 */
using Mono.Xml;
using System;
namespace Syvotor
{
	internal class DSmallXMLHandler : SmallXmlParser.IContentHandler  
	{
		/// <summary>
		/// True between an a start tag and the next a end tag.
		/// </summary>
		private bool isInABlock = false;
		public string click_url = string.Empty;
		public string creative_url = string.Empty;
	
		public void OnStartParsing(SmallXmlParser parser)
	    {
	    }
		
		public void OnEndParsing(SmallXmlParser parser)
	    {
	    }
		
		public void OnStartElement (string name, SmallXmlParser.IAttrList attrs)
	    {
			// Inside a block only img elements are read; a nested a does not replace click_url.
			if (isInABlock)
			{
				if (name.Equals("img", StringComparison.InvariantCultureIgnoreCase))
				{
					creative_url = attrs.GetValue("src");
				}
				return;
			}
			
	        if (name.Equals("a", StringComparison.InvariantCultureIgnoreCase))
			{
				isInABlock = true;
				click_url = attrs.GetValue("href");
			}
	    }
		
		public void OnEndElement(string name)
	    {
			// Any closing a tag ends the block, including one for a nested a.
			if (name.Equals("a", StringComparison.InvariantCultureIgnoreCase))
				isInABlock = false;
	    }
	
		public void OnChars (string s)
	    {
	    }
		
	    public void OnIgnorableWhitespace (string s)
	    {
	    }
		
	    public void OnProcessingInstruction (string name, string text)
	    {
	    }
	}
}
