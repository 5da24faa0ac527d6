using UnityEngine;

//enum for acessing particular powerups in the game
public enum PowerUps
{
    //hint powerup for revealing the next found word
    HINT,
    //mixer powerup for reshuffling the  letter tiles
    MIXER,
    //skip powerup for revealing the bonus and finished
    SKIP
}
