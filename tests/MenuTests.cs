using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootShowsLogoThenTitle()
    {
        Run("frames 10");
        Assert.Contains("[LogoCanvas]", m_host.Screen());
        Assert.Equal("bgm_mainmenu", AudioMgr.Instance.AudioSources[0].clip.name);
        Run("frames 400");
        string screen = m_host.Screen();
        Assert.Contains("[TitleScreenCanvas]", screen);
        Assert.DoesNotContain("[LogoCanvas]", screen);
        Assert.Equal(0, EngineHost.ErrorCount);
    }
}
