using System.Text.Json;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlatformTests
{
    [Fact]
    public void GoogleLoginSignsInThenLogoutSignsOut()
    {
        EngineHost.Reset();
        NORNEVOPlatformService service = NORNEVOPlatformService.instance;
        GameObject copy = new GameObject();
        copy.AddComponent<NORNEVOPlatformService>();
        Assert.True(copy == null);
        Assert.Same(service, NORNEVOPlatformService.instance);

        bool loggedIn = false, loggedOut = false;
        service.GoogleLogin(() => loggedIn = true);
        Assert.True(loggedIn);
        Assert.True(service.bLoginPass);
        Assert.True(NORNEVOPlatformService.LoginState);
        Assert.NotEmpty(NORNEVOPlatformService.UserName);
        Assert.Equal(NORNEVOPlatformService.GetUniqueDeviceId(), NORNEVOPlatformService.GetUniqueDeviceId());

        service.GoogleLogout(() => loggedOut = true);
        Assert.True(loggedOut);
        Assert.False(service.bLoginPass);
        Assert.False(NORNEVOPlatformService.LoginState);
    }

    [Fact]
    public void LogoutWhenNeverSignedInDoesNothing()
    {
        EngineHost.Reset();
        bool called = false;
        NORNEVOPlatformService.instance.GoogleLogout(() => called = true);
        Assert.False(called);
    }

    [Fact]
    public void ShopReplyDecodesByFieldNameAndLeavesUnsetBalanceAtMinusOne()
    {
        string reply = "{\"success\":true,\"common_goods\":{\"gold\":1200,\"add_jewel\":5},"
            + "\"result\":{\"section_1\":[{\"Idx\":7,\"Name\":\"Gold pack\",\"Price\":1.99}],\"expire_time_daily\":3600}}";
        PacketDataShop shop = JsonSerializer.Deserialize<PacketDataShop>(reply, new JsonSerializerOptions { IncludeFields = true });

        Assert.True(shop.success);
        Assert.Equal(1200, shop.common_goods.gold);
        Assert.Equal(-1, shop.common_goods.jewel);
        Assert.Equal(7, shop.result.section_1[0].Idx);
        Assert.Equal(1.99f, shop.result.section_1[0].Price);
        Assert.Equal(3600, shop.result.expire_time_daily);
    }
}
