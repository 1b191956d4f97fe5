using Xunit;

namespace Levels.Tests
{
	public class SmokeTests
	{
		[Fact]
		public void TutorialThenNewGameThenResume()
		{
			using var play = new Play();
			play.FinishTutorial();
			Assert.Equal(25, play.Board().Count);
			var board = play.Board();
			play.Do("quit");
			play.Start();
			Assert.Equal(board, play.Board());
			Assert.Equal(0, UnityEngine.Host.ExceptionCount);
		}
	}
}
