using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace calraNix {
    /// <summary>
    /// Shows a racer's values and plays the gift-box reward count.
    /// </summary>
    public class scpRewardUIController : MonoBehaviour {

        //Public variables
        public Transform ptAnimatedGiftBox;
        public GameObject poSunburst;
        public GameObject poReward;
        public Text puitxReward;

        //Private variables
        private bool gbIsRewarding = false;

        void OnEnable () {
            print("Get Values");
            gbIsRewarding = false; //Disabling the object stopped any running animation
            vGetValues();
        }

        /// <summary>
        /// Muestra los valores del corredor del nivel actual
        /// </summary>
        void vGetValues() {
            // Indexes the racer list by the current level.
            int iCoins = kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iCoins;
            int iCircuitTime = kPlayerCtrlr.pkPlayer.axRacers[kGmParamsCtrlr.piLevelCurr].iTimeLast_s;
            puitxReward.text = iCoins.ToString() + " <> " + iCircuitTime.ToString();
        }

        public void vClose() {
            gameObject.SetActive(false); //Desactivamos el objeto
        }

        /// <summary>
        /// Lanza la animación de recompensa si no hay otra en curso
        /// </summary>
        /// <param name="i_RewardValue"></param>
        public void vReward(int i_RewardValue) {
            // Ignored while an animation runs; the flag is cleared when it ends, or on the next
            // OnEnable after disabling the object stopped it mid-run.
            if (!gbIsRewarding) StartCoroutine(iePlayRewardAnim(i_RewardValue));
        }

        /// <summary>
        /// Anima la caja de regalo y cuenta la recompensa
        /// </summary>
        /// <param name="i_RewardValue"></param>
        /// <returns></returns>
        IEnumerator iePlayRewardAnim(int i_RewardValue) {
            gbIsRewarding = true;

            poReward.SetActive(false);
            poSunburst.SetActive(false);
            ptAnimatedGiftBox.gameObject.SetActive(true);

            float fStart = Time.time;

            //Animate
            while (Time.time - fStart < 2) {
                ptAnimatedGiftBox.eulerAngles = new Vector3(0.0f, 0.0f, Random.Range(-10.0f, 10.0f));
                ptAnimatedGiftBox.localScale = new Vector3(Random.Range(0.9f, 1.3f), Random.Range(0.9f, 1.3f), Random.Range(0.9f, 1.3f));
                yield return new WaitForSeconds(0.07f);
            }

            fStart = Time.time;
            Vector3 v3StartScale = ptAnimatedGiftBox.localScale;

            //Scale
            while (Time.time - fStart < 0.15f) {
                // The loop stops at 0.15 while the lerp spans 0.2, so the box reaches about 75% of
                // the way to scale 20.
                ptAnimatedGiftBox.localScale = Vector3.Lerp(v3StartScale, Vector3.one * 20, (Time.time - fStart) / 0.2f);
                yield return null;
            }

            ptAnimatedGiftBox.gameObject.SetActive(false);

            poReward.SetActive(true);

            // Counts up one per 0.03 seconds: a reward of 100 takes about 3 seconds; zero or
            // negative shows no count.
            for (int iCont = 1; iCont <= i_RewardValue; iCont++) {
                puitxReward.text = iCont.ToString();
                //Play sonido
                calraNix.scpSoundManager.Instance.vPlaySound(calraNix.scpSoundManager.Instance.pkTick, true, 1f);
                yield return new WaitForSeconds(0.03f);
            }

            yield return new WaitForSeconds(0.2f);
            
            //Play sonido
            calraNix.scpSoundManager.Instance.vPlaySound(calraNix.scpSoundManager.Instance.pkRewarded, true, 1f);

            poSunburst.SetActive(true);

            poReward.GetComponent<Animator>().SetTrigger("reward");

            gbIsRewarding = false;
        }
    }
}
