/*
 * Checks the string helpers by example: cutting a string at a separator character, decoding XML
 * entities, MD5 digests as uppercase hex and as byte sums, and picking one platform's address from
 * a list of tagged lines.
 */
using UnityEngine;
using Xunit;

public class StringExtensionsTests
{
	[Fact]
	public void SubstringsAtAndAfterACharacter()
	{
		Assert.Equal("user", "user@host/res".SubstringAtChar('@'));
		// A separator at index 0 gives an empty prefix, and with no separator the whole string
		// comes back.
		Assert.Equal("", "@host".SubstringAtChar('@'));
		Assert.Equal("plain", "plain".SubstringAtChar('@'));
		Assert.Equal("b.c", "a.b.c".SubstringAfterChar('.'));
		Assert.Equal("c", "a.b.c".SubstringAfterLastChar('.'));
		Assert.Equal("plain", "plain".SubstringAfterLastChar('.'));
	}

	[Fact]
	public void UnescapeXmlReplacesAmpersandLast()
	{
		Assert.Equal("<a href=\"x\">'&'</a>", "&lt;a href=&quot;x&quot;&gt;&apos;&amp;&apos;&lt;/a&gt;".UnescapeXML());
		// Decoding &amp; last keeps "&amp;lt;" from being decoded a second time into "<".
		Assert.Equal("&lt;", "&amp;lt;".UnescapeXML());
	}

	[Fact]
	public void Md5HashAndHashSum()
	{
		Assert.Equal("900150983CD24FB0D6963F7D28E17F72", "abc".CalculateMD5Hash());
		Assert.Equal("D41D8CD98F00B204E9800998ECF8427E", ((string)null).CalculateMD5Hash());
		int sum = 0;
		foreach (byte b in new byte[] { 0x90, 0x01, 0x50, 0x98, 0x3C, 0xD2, 0x4F, 0xB0, 0xD6, 0x96, 0x3F, 0x7D, 0x28, 0xE1, 0x7F, 0x72 })
			sum += b;
		Assert.Equal(sum, "abc".CalculateMD5HashSum());
		// Empty input is expected to sum to 0, not to the sum of its digest's bytes.
		Assert.Equal(0, "".CalculateMD5HashSum());
	}

	[Fact]
	public void PlatformUrlPicksTheTaggedLineOrFallsBackToPlainHttp()
	{
		// Lines prefixed with ios or android serve those platforms, and the untagged line serves
		// every other platform.
		string urls = "ioshttp://apple/x\nandroidhttp://play/x\nhttp://web/x";
		Assert.Equal("http://apple/x", urls.GetPlatformURL(RuntimePlatform.IPhonePlayer));
		Assert.Equal("http://play/x", urls.GetPlatformURL(RuntimePlatform.Android));
		Assert.Equal("http://web/x", urls.GetPlatformURL(RuntimePlatform.WindowsPlayer));
		Assert.Equal("http://one", "http://one".GetPlatformURL(RuntimePlatform.Android));
	}
}
