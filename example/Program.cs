/*
 * Loads the launch page, then hands each console line to Host.Run until it returns false or input
 * ends.
 */
using System;
using UnityEngine.SceneManagement;

Host.Start();
SceneManager.LoadScene("LaunchPage");
string line;
while ((line = Console.ReadLine()) != null && Host.Run(line))
{
}
