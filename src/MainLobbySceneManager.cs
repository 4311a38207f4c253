/*
 * Scene singleton that gives other components the lobby's three quest buttons.
 */
using UnityEngine;

public class MainLobbySceneManager : Singleton<MainLobbySceneManager> {

    public MultiQuestButton multiQuestButton;
    public EventQuestButton eventQuestButton;
    public QuestButton questButton;
}
