// The start: plays the host's part. It registers the "Game" scene, signs in the user named by the
// optional argument, loads the scene and runs the commands read from standard input.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

SceneManager.RegisterScene("Game", GameScene.Build);
if (args.Length > 0)
{
	SocialPlatformManager.ActivePlatform.CurrentUserSocialId = args[0];
}
SceneManager.LoadScene("Game");
Application.Run(0.1f);

string line;
while ((line = Console.ReadLine()) != null && Commands.Run(line))
{
}
