using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game: builds the scene, then plays the player's actions from standard input, one a line:
/// "wait SECONDS" runs the frames for that long, "click NAME" clicks the first live object of that
/// name whose collider is enabled (none: nothing happens), "click" alone clicks empty space.
/// </summary>
public static class Program {

	public static void Main(){
		GameScript gameScript = SceneBuilder.Build();
		int shownStep = -1;
		string line;
		while((line = Console.ReadLine()) != null){
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 0;
			if(words.Length == 2 && words[0] == "wait"){
				frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Engine.frameTime);
			}else if(words.Length > 0 && words[0] == "click"){
				GameObject target = words.Length == 1 ? null : UnityEngine.Object.FindObjectsOfType<BoxCollider2D>().FirstOrDefault(c => c.enabled && c.gameObject.name == words[1])?.gameObject;
				if(words.Length == 1 || target != null){
					Engine.Click(target);
				}
			}
			for(int i = 0; i <= frames; i++){
				if(gameScript.step != shownStep){
					shownStep = gameScript.step;
					Console.WriteLine(FormattableString.Invariant($"{Time.time:0.00} step {shownStep}"));
				}
				if(i < frames){
					Engine.Frame();
				}
			}
		}
	}
}
