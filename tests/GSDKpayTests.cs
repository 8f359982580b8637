/*
 * Checks that GSDKpay.Init builds its shop list from the GSDK_CHANNEL environment variable,
 * comparing the whole list as one formatted string.
 */
using System;
using System.Linq;
using Xunit;

// The channel is a process-wide setting and GSDKpay a singleton: run alone, not beside other tests.
[CollectionDefinition("GSDK channel", DisableParallelization = true)]
public class GSDKChannelCollection { }

[Collection("GSDK channel")]
public class GSDKpayTests
{
    /// <summary>
    /// One token per product: id, diamonds, coins and price, then the shown price with its unit.
    /// </summary>
    static string Show(PayProp p) => $"{p.id}:{p.addDiamond}/{p.addCoin}/{p.price}={p.ExchangePrice}{p.ExchangeName}";

    [Theory]
    [InlineData(null, "1:50/0/500=5元 2:100/0/1000=10元 3:250/0/2000=20元 4:0/50000/500=5元 5:0/100000/1000=10元 6:0/250000/2000=20元")]
    [InlineData("AheGameTV", "1:50/0/500=5元 2:100/0/1000=10元 2:100/0/1000=10元 4:0/50000/500=5元 5:0/100000/1000=10元 5:0/100000/1000=10元")]
    public void InitBuildsTheShopOfTheChannel(string channel, string shop)
    {
        // Set before Init, then cleared in finally so tests run later see no channel.
        Environment.SetEnvironmentVariable("GSDK_CHANNEL", channel);
        try
        {
            GSDKpay pay = GSDKpay.GetInstance();
            pay.Init();
            Assert.Equal(shop, string.Join(" ", pay.myPayPropList.Select(Show)));
            // getProp finds by id, while prop is indexed from 0, so prop[8] parses to product 9.
            Assert.Equal("8:200/0/1500=15元", Show(pay.getProp(8)));
            Assert.Equal("9:0/200000/1500=15元", Show(pay.strToPayProp(pay.prop[8])));
        }
        finally { Environment.SetEnvironmentVariable("GSDK_CHANNEL", null); }
    }
}
