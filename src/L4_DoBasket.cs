/// <summary>
/// Drives one basket of a timeser through a state machine. State 0 runs a comprehension and state 1
/// a mini boss; this pair repeats three times, then state 2 runs the basket boss. Each child object
/// is built on the first frame of its state and dropped when its DoFrame returns 1. timeseeOrder
/// gives the timesee for each step, using the basket as the row and miniBossIdx as the column.
/// DetermineMiniBossFacts picks each mini boss's two earlier timeser/timesee pairs from that table
/// and from the session's timeser order and skip flags.
/// </summary>
class L4_DoBasket {
    protected L1_GameSession gameSession;
    protected int timeser;
    protected int basketIdx;
    protected int state;
    protected int miniBossIdx;

    protected L5_DoComprehension doComprehension;
    protected L5_DoMiniBoss doMiniBoss;
    protected L5_DoBasketBoss doBasketBoss;

    /// <summary>
    /// Rows are basket indices 0 to 3 and columns are the three steps of a basket; each value from
    /// 1 to 12 appears once.
    /// </summary>
    protected int[,] timeseeOrder = new int[,] {{4, 10, 2}, {6, 5, 11}, {8, 7, 1}, {9, 12, 3}};
    // Constructors

    public L4_DoBasket(ref L1_GameSession _gameSession, int _timeser, int _basketIdx) {
        _L4_DoBasket(ref _gameSession, _timeser, _basketIdx);
    }



    // Member Functions

    public int DoFrame() {
        return _DoFrame();
    }




    // Protected Member Functions (For tempate classes and inheritance only)



    protected void _L4_DoBasket(ref L1_GameSession _gameSession, int _timeser, int _basketIdx) {
        gameSession = _gameSession;
        timeser = _timeser;
        basketIdx = _basketIdx;
        state = 0;
        miniBossIdx = 0;

        doComprehension = null;
        doMiniBoss = null;
        doBasketBoss = null;
    }



    protected int _DoFrame() {

        // Comprehension
        if (state == 0) {
            if (doComprehension == null) {
                // miniBossIdx still holds the index of the mini boss that follows, so
                // comprehension n and mini boss n share a timesee.
                int timesee = timeseeOrder[basketIdx,miniBossIdx];
                doComprehension = new L5_DoComprehension(ref gameSession, timeser, timesee, basketIdx, miniBossIdx);
            }
            int rtn0 = doComprehension.DoFrame();
            if (rtn0 == 1) {
                doComprehension = null;
                ++state;
            }
        }
        // MiniBoss
        else if (state == 1) {
            if (doMiniBoss == null) {
                int timesee = timeseeOrder[basketIdx,miniBossIdx];

                int miniBossTimeserA = 0;
                int miniBossTimeseeA = 0;
                int miniBossTimeserB = 0;
                int miniBossTimeseeB = 0;
                DetermineMiniBossFacts(ref miniBossTimeserA, ref miniBossTimeseeA, ref miniBossTimeserB, ref miniBossTimeseeB);

                // miniBossIdx++ passes the current index and then counts it. The first mini boss
                // is built with 0 and leaves miniBossIdx at 1; DetermineMiniBossFacts, called
                // above, still saw 0.
                doMiniBoss = new L5_DoMiniBoss(ref gameSession, basketIdx, miniBossIdx++, miniBossTimeserA, miniBossTimeseeA, miniBossTimeserB, miniBossTimeseeB, timeser, timesee);
            }
            int rtn0 = doMiniBoss.DoFrame();
            if (rtn0 == 1) {
                doMiniBoss = null;
                // After the third mini boss miniBossIdx is 3 and the basket boss follows. Looping
                // back to state 0 only below 3 keeps the column index within 0 to 2.
                if (miniBossIdx >= 3) {
                    ++state;
                }
                else {
                    state = 0;
                }
            }
        }
        // BasketBoss
        else if (state == 2) {
            if (doBasketBoss == null) {
                // The basket boss gets its whole row; basket 1, for example, gets 6, 5 and 11.
                doBasketBoss = new L5_DoBasketBoss(ref gameSession, basketIdx, timeser, timeseeOrder[basketIdx,0], timeseeOrder[basketIdx,1], timeseeOrder[basketIdx,2]);
            }
            int rtn0 = doBasketBoss.DoFrame();
            if (rtn0 == 1) {
                doBasketBoss = null;
                ++state;
                // State 3 matches no branch, so any later call returns 0.
                return 1;
            }
        }


        return 0;
    }



    /// <summary>
    /// Fills both pairs for the mini boss at miniBossIdx. The defaults, the current timeser with
    /// timesee 2, remain if this timeser is missing from the session order.
    /// </summary>
    protected void DetermineMiniBossFacts(ref int timeserA, ref int timeseeA, ref int timeserB, ref int timeseeB) {
        timeserB = timeserA = timeser;

        timeseeB = 2;
        timeseeA = 2;

        // specific to boss3, which is in a different order
        if (miniBossIdx == 2) {
            timeserB = timeserA = timeser;
            timeseeA = timeseeOrder[basketIdx,0];
            timeseeB = timeseeOrder[basketIdx,1];
            return;
        }

        // if this is a repeat in the same timeser, we can use a specific fact from the previous timesee
        if (basketIdx > 0) {
            timeserB = timeserA = timeser;
            if (miniBossIdx == 0) {
                timeseeA = timeseeOrder[basketIdx-1,0];
                timeseeB = timeseeOrder[basketIdx-1,1];
            }
            else {
                timeseeA = timeseeOrder[basketIdx-1,1];
                timeseeB = timeseeOrder[basketIdx,0];
            }

            return;
        }

        // Determine whether we're in a row of timesers that are being skipped
        bool missedAllPrevious = true;
        int timeserLastTimeserThatCanBeRepeated = -1;
        int idx = -1;
        // Only basket 0 with mini boss 0 or 1 gets here. This loop finds this timeser's position
        // in the session order.
        for (int i = 0; i < gameSession.sessionData.timeserOrder.Length; ++i) {
            if (timeser == gameSession.sessionData.timeserOrder[i]) {
                idx = i;
                break;
            }
        }
        if (idx == -1) {
            LM_ErrorManager.Warning("L4_DoBasket", "invalid timeser: " + timeser.ToString() );
            return;
        }
        if (idx > 0) {
            // Walks back to the nearest earlier timeser whose 1-based stats entry does not have
            // skip set.
            for (int i = idx-1; i>=0; --i) {
                int prevTimeser = gameSession.sessionData.timeserOrder[i];
                if (gameSession.sessionData.timeserStats[prevTimeser-1].skip == false) {
                    timeserLastTimeserThatCanBeRepeated = prevTimeser;
                    missedAllPrevious = false;
                    break;
                }
            }
        }

        // If this is the first timeser repeat... there are no options. We can straight review them
        if (missedAllPrevious == true) {
            // Basket 0's first timesee is 4, so both pairs become this timeser with timesee 4.
            timeserB = timeserA = timeser;
            timeseeA = timeseeOrder[basketIdx,0];
            timeseeB = timeseeOrder[basketIdx,0];
            return;
        }

        if (miniBossIdx == 0) {
            // Both pairs use the earlier timeser, with the first two timesees of the last row, 9
            // and 12.
            timeserB = timeserA = timeserLastTimeserThatCanBeRepeated;
            timeseeA = timeseeOrder[3,0];
            timeseeB = timeseeOrder[3,1];
            return;
        }

        // else, miniBoss 1 or 2 (and not the first repeat timeser)
        timeserA = timeserLastTimeserThatCanBeRepeated;
        timeserB = timeser;
        timeseeA = timeseeOrder[3,1];
        timeseeB = timeseeOrder[0,0];
    }
}
