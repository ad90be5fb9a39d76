/*
 * Shows one of two object groups, set in the Inspector, for player one or player two. Setup(0)
 * activates every object in obj1P and deactivates every one in obj2P, and any other value does the
 * reverse. Disabling this component deactivates both groups.
 */
using UnityEngine;

public class PlayerOnOff : MonoBehaviour
{
    private GlobalWork   gWork;         // プレイヤー設定情報


    [ SerializeField ]
    private GameObject[] obj1P;
    [ SerializeField ]
    private GameObject[] obj2P;


    // Use this for initialization
    void Awake() {
        this.gWork = SingletonMonoBehaviour<GlobalWork>.Instance;
    }

    void OnEnable() {

    }


    void OnDisable() {
        for( int i = 0; i < this.obj1P.Length; i++ ) {
            // activeSelf is the object's own flag, so this check only skips SetActive calls that
            // would change nothing.
            if( this.obj1P[i].activeSelf == true) {
                this.obj1P[i].SetActive( false );
            }
        }
        for( int i = 0; i < this.obj2P.Length; i++ ) {
            if( this.obj2P[i].activeSelf == true) {
                this.obj2P[i].SetActive( false );
            }
        }
    }


    public void Setup( int player ) {
        // Only 0 selects the first group; 1, 2 or a negative number all select the second.
        if( player == 0 ) {
            for( int i = 0; i < this.obj1P.Length; i++ ) {
                if( this.obj1P[i].activeSelf == false) {
                    this.obj1P[i].SetActive( true );
                }
            }
            for( int i = 0; i < this.obj2P.Length; i++ ) {
                if( this.obj2P[i].activeSelf == true) {
                    this.obj2P[i].SetActive( false );
                }
            }
        } else {
            for( int i = 0; i < this.obj1P.Length; i++ ) {
                if( this.obj1P[i].activeSelf == true) {
                    this.obj1P[i].SetActive( false );
                }
            }
            for( int i = 0; i < this.obj2P.Length; i++ ) {
                if( this.obj2P[i].activeSelf == false) {
                    this.obj2P[i].SetActive( true );
                }
            }
        }
    }
}
