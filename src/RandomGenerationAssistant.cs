using UnityEngine;
using System.Collections;

/// <summary>
/// Tuning values of the random generation, kept as name/value rows in random_generation_vars.
/// </summary>
public class RandomGenerationAssistant {
	public RandomGenerationAssistant() {
		mgr = this;
	}

	private static RandomGenerationAssistant mgr = new RandomGenerationAssistant();
	public static RandomGenerationAssistant getI {
		get {
			return mgr;
		}
	}

	public string getRandomGenerationVar(string varName) {
		return DbManager.instance.getDataFromTable("random_generation_vars", "name", varName).getDataValue("value");
	}
}
