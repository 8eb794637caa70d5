/*
 * Builds the scene, then runs input lines as commands until input ends or the game quits.
 */
using System;
using UnityEngine;

GameScene.Build();
string line;
while (!Application.isQuitting && (line = Console.ReadLine()) != null) {
	Commands.Run(line);
}
