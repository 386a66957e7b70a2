/*
 * Checks that the launch page applies a stored audio setting of 0 to AudioListener.volume within a
 * second, then opens the home page between one and four seconds after loading.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchRestoresVolumeAndOpensHomePage()
    {
        var output = Fixture.Reset();
        PlayerPrefs.SetInt("audio", 0);
        AudioListener.volume = 1;
        SceneManager.LoadScene("LaunchPage");
        Fixture.Run("wait 1");
        Assert.Equal(0f, AudioListener.volume);
        Assert.DoesNotContain("scene: HomePage", output.ToString());
        Fixture.Run("wait 3");
        Assert.Contains("scene: HomePage", output.ToString());
        Assert.Equal("HomePage", SceneManager.GetActiveScene().name);
    }
}
