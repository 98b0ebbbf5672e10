using UnityEngine;

/// <summary>
/// A fact card in two parts: the fact (timesee x timeser, a row of digit quads) stands over the
/// goober's hole and the answer quads over the player. It is answered as FactBase says; hidden, it
/// neither takes keys nor runs its clock, and TIME_LIMIT seconds after Reset without an answer
/// DoFrame returns 2, as for a wrong one. The end of the green display after a right answer is 6
/// here (the fact is done and known); 3 does not come.
/// </summary>
public class FactSplitCard : FactBase
{
    protected const float TIME_LIMIT = 10.0f;

    protected GameObject factGameObject;
    protected GameObject answerGameObject;
    protected float startTime;

    public FactSplitCard(int _timeser, int _timesee) : base(_timeser, _timesee)
    {
        horizontal = true;
        factGameObject = new GameObject("Fact " + timeser + " x " + timesee);
        timesee10s = Quad(factGameObject, -2.0f);
        timesee1s = Quad(factGameObject, -1.0f);
        timeser10s = Quad(factGameObject, 1.0f);
        timeser1s = Quad(factGameObject, 2.0f);
        answerGameObject = new GameObject("Answer " + timeser + " x " + timesee);
        digit1s = Quad(answerGameObject, -1.0f);
        digit10s = Quad(answerGameObject, 0.0f);
        digit100s = Quad(answerGameObject, 1.0f);
        Reset();
    }

    public void SetIsActive(bool active)
    {
        factGameObject.SetActiveRecursively(active);
        answerGameObject.SetActiveRecursively(active);
    }

    public Transform GetFactTransform()
    {
        return factGameObject.transform;
    }

    public Transform GetAnswerTransform()
    {
        return answerGameObject.transform;
    }

    public override void Reset()
    {
        base.Reset();
        startTime = Time.time;
    }

    public override int DoFrame()
    {
        if (!factGameObject.active) return 0;

        int result = base.DoFrame();
        if (result == 0 && acceptInput && Time.time - startTime > TIME_LIMIT) result = 2;
        if (result == 3) result = 6;
        return result;
    }

    public void Destroy()
    {
        Object.Destroy(factGameObject);
        Object.Destroy(answerGameObject);
    }

    protected static GameObject Quad(GameObject part, float x)
    {
        GameObject quad = GameObject.CreatePrimitive(PrimitiveType.Cube);
        quad.transform.parent = part.transform;
        quad.transform.localPosition = new Vector3(x, 0.0f, 0.0f);
        return quad;
    }
}
