/*
 * Base for quest panels; keeps the QuestBeginer passed to setQuestBeginer.
 */
using UnityEngine;

public class Quest : MonoBehaviour
{
	protected QuestBeginer questBeginer;
	
	public void setQuestBeginer(QuestBeginer questBeginer_in){
	    questBeginer = questBeginer_in;
    }
}
