/*
 * Start button handler that loads the scene at build index 1.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Title : MonoBehaviour {

    public void OnStartClicked() {

        SceneManager.LoadScene(1); // game
    }
}
