/*
 * Drives a fill sprite that combines texture preparation and piece placing into one progress
 * value. ReportingMode sets each phase's share, and Refresh computes the fill from
 * TextureWizard.PreparationProgress and the placing progress it is given.
 */
using UnityEngine;

using Engine.UI;

namespace PuzzleGame.Game.UI
{
    public class ProgressViewController : ViewControllerBase
    {
        private ProgressView progressView;

        private float _cuttingWeight;
        private float _placingWeight;


        public ProgressViewController(UIRoot uiRoot)
        {
            m_uiRoot = uiRoot;
            viewObject = NGUITools.AddChild(m_uiRoot.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.PROGRESS_VIEW));

            progressView = viewObject.GetComponent<ProgressView>();

            ReportingMode = Mode.CUT_N_PLACE;
        }

        public Mode ReportingMode
        {
            set
            {
                // Modes other than these two leave the weights unchanged; the constructor starts
                // in CUT_N_PLACE.
                if (value == Mode.CUT_N_PLACE)
                {
                    _cuttingWeight = 0.3f;
                    _placingWeight = 0.7f;
                }
                else if (value == Mode.PLACE)
                {
                    _cuttingWeight = 0;
                    _placingWeight = 1;
                }
            }
        }

        public void Refresh(float placingProgress)
        {
            // Weighted sum: with 0.3 and 0.7, preparation 1 and placing 0.5 give 0.3 + 0.35 =
            // 0.65.
            progressView.reporter.fillAmount = _cuttingWeight * TextureWizard.PreparationProgress + _placingWeight * placingProgress;
        }
    }
}
