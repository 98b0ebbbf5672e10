/// <summary>
/// Runs one timeser as five stages, driven one frame at a time. Stages 0 to 3 are L4_DoBasket
/// objects built with their basket index, and stage 4 is L4_DoFinalBoss. DoFrame forwards each call
/// to the current stage and moves basketIdx on when that stage returns 1. Once past the last stage
/// it drops every stage object, marks the timeser finished in the shared session stats and returns
/// 1; until then it returns 0.
/// </summary>
class L3_DoTimeser {
    protected int basketIdx;
    protected L1_GameSession gameSession;
    protected int timeser;

    protected L4_DoBasket doBasket0;
    protected L4_DoBasket doBasket1;
    protected L4_DoBasket doBasket2;
    protected L4_DoBasket doBasket3;

    protected L4_DoFinalBoss doFinalBoss;

    // Constructors

    public L3_DoTimeser(ref L1_GameSession _gameSession, int _timeser) {
        _L3_DoTimeser(ref _gameSession, _timeser);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)



    protected void _L3_DoTimeser(ref L1_GameSession _gameSession, int _timeser) {
        gameSession = _gameSession;
        timeser = _timeser;
        doBasket0 = new L4_DoBasket(ref gameSession, timeser, 0);
        doBasket1 = new L4_DoBasket(ref gameSession, timeser, 1);
        doBasket2 = new L4_DoBasket(ref gameSession, timeser, 2);
        doBasket3 = new L4_DoBasket(ref gameSession, timeser, 3);
        doFinalBoss = new L4_DoFinalBoss(ref gameSession, timeser);
        basketIdx = 0;
    }



    protected int _DoFrame() {
        int rtn = 0;

        if (basketIdx == 0) {
            rtn = doBasket0.DoFrame();
        }
        if (basketIdx == 1) {
            rtn = doBasket1.DoFrame();
        }
        if (basketIdx == 2) {
            rtn = doBasket2.DoFrame();
        }
        if (basketIdx == 3) {
            rtn = doBasket3.DoFrame();
        }
        if (basketIdx == 4) {
            rtn = doFinalBoss.DoFrame();
        }


        // The ifs above are not chained, but basketIdx only changes here, so at most one stage
        // runs per call.
        if (rtn == 1) {
            ++basketIdx;
        }

        if (basketIdx >= 5) {
            // Final Cleanup
            doBasket0 = null;
            doBasket1 = null;
            doBasket2 = null;
            doBasket3 = null;
            doFinalBoss = null;

            // timeser is used 1-based here, so timeser 1 maps to timeserStats[0]. Later calls take
            // this branch again, run no stage and return 1.
            gameSession.sessionData.timeserStats[timeser-1].finished = true;

            return 1;
        }

        return 0;
    }
}
