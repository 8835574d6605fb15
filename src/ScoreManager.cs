/*
 * Refreshes the score and coin labels every frame from the shared Database values.
 */
using UnityEngine;
using UnityEngine.UI;
public class ScoreManager : MonoBehaviour {
    public Text pointText;
    public Text coinText;
    private void Update() {
        pointText.text = "Score : " + Database.PlayerScore;
        coinText.text = "Coins : " + Database.PlayerCoin;
    }
}
