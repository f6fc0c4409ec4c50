using UnityEngine;
using TheNextFlow.UnityPlugins;

public class QuitScript : MonoBehaviour {
  int count;
  // Use this for initialization
  void Start () {
  }

  // Update is called once per frame
  void Update () {
    // Escape, which is the Android back key, quits immediately.
    if (Input.GetKeyUp (KeyCode.Escape)) {
      Quit();
    }
  }

  //ゲーム終了確認ポップアップ(アンドロイドプラグイン)
  void Popup(){
    // The count is 1 while the dialog is open and goes back to 0 on "No".
    count = 1;
    MobileNativePopups.OpenAlertDialog("Exit", "Are you sure you want to quit the game?", "Yes", "No",
      ()=>{// "Yes" 時の処理
      Quit();
    },
    ()=>{// "No" 時の処理
      count = 0;
    }
    );
  }

  //ゲーム終了処理
  void Quit(){
    Application.Quit();
  }
}
