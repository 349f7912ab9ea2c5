/*
 * Ranged weapon that makes a magic ball appear in the caster's hand or hands and then throws it.
 * OnCreateMagicBall sets the Animator's CastType parameter, finds the DataAniamtion whose name
 * matches the state playing on Animator layer 2, and spawns the ball at that hand or at the
 * midpoint of both hands. While the ball is held, Update moves it toward the same point each
 * frame. OnThrowMagicBall launches the ball at the target's spine, or along the root's forward
 * direction when there is no target, then drops the reference. Calls must come in
 * create-then-throw order.
 */
using UnityEngine;


public class MagicAttack : RangedWeapon {

    /// <summary>
    /// Pairs an animator state name with the hand or hands that hold the ball for that state.
    /// </summary>
    [System.Serializable]
    public class DataAniamtion {
        public string nameAnimation;
        public TypeAnimation typeAnimation;

    }

    public enum TypeAnimation { LEFT_HAND = 0, RIGHT_HAND, BOTH_HANDS }

    [SerializeField] private DataAniamtion[] _dataAniamtions;
    Animator _animator;
    public HumanBodyBones leftHand;
    public HumanBodyBones rightHand;
    MagicBall magicBall;
    DataAniamtion dataAniamtion;

    [SerializeField] private float _speedMagicBall = 3;
    [SerializeField] public float _speedMagicBallInHands = 10;
    [SerializeField] float _magicBallLifeTime = 10;

    public GameObject prefabBall;

    /// <summary>
    /// Holds the last value written to CastType; it starts at 0.
    /// </summary>
    int lastTypeAnimation;

    /// <summary>
    /// Counts draws that repeated lastTypeAnimation. It is reset only when the variant changes, so
    /// repeats add up across calls.
    /// </summary>
    int countRepeat;


    private void Update() {

        if (!magicBall) {
            return;
        }

        if (_animator == null) {
            _animator = transform.root.GetComponent<Animator>();
        }

        if (dataAniamtion!=null) {




            if (magicBall != null) {
                if (dataAniamtion.typeAnimation == TypeAnimation.BOTH_HANDS) {

                    Vector3 pointRightHand = _animator.GetBoneTransform(rightHand).position;
                    Vector3 pointLeftHand = _animator.GetBoneTransform(leftHand).position;
                    // The midpoint lies half the hand-to-hand distance along the ray from the
                    // right hand; for example, hands at x=0 and x=0.4 give x=0.2.
                    Ray rayBetwinPointRightAndLeft = new Ray(pointRightHand, pointLeftHand - pointRightHand);
                    Vector3 middlePoint = rayBetwinPointRightAndLeft.GetPoint(Vector3.Distance(pointRightHand, pointLeftHand) / 2);

                    // MoveTowards limits each step to deltaTime times the speed; at 10 units per
                    // second and a 0.02 s frame, the ball moves at most 0.2 units.
                    magicBall.transform.position = Vector3.MoveTowards(magicBall.transform.position, middlePoint, Time.deltaTime * _speedMagicBallInHands);

                }
                else {

                    Vector3 pointHand = _animator.GetBoneTransform(dataAniamtion.typeAnimation == TypeAnimation.RIGHT_HAND ? rightHand : leftHand).position;
                    magicBall.transform.position = Vector3.MoveTowards(magicBall.transform.position, pointHand, Time.deltaTime * _speedMagicBallInHands);
                }
            }
        }
    }

    public void OnCreateMagicBall() {

        dataAniamtion = null;

        if (_animator == null) {
            _animator = transform.root.GetComponent<Animator>();
        }

        int randomVariantAnimation = Random.Range(0, 2);

        // Random.Range(0, 2) returns 0 or 1. A repeat keeps the current CastType for up to two
        // calls; on the third repeat in a row, the loop draws until it gets the other value.
        // Example: with last 0 and three calls that draw 0, the first two keep 0 and the third
        // switches to 1.
        while (true) {
            randomVariantAnimation = Random.Range(0, 2);
            if (lastTypeAnimation != randomVariantAnimation) {
                _animator.SetInteger("CastType", randomVariantAnimation);
                countRepeat = 0;
                lastTypeAnimation = randomVariantAnimation;
                break;

            } else {
                countRepeat++;
                if (countRepeat <= 2) {
                    break;
                }

            }
        }
        for (int i = 0; i < _dataAniamtions.Length; i++) {
            // The state currently playing on layer 2 decides which hand setup applies.
            if (_animator.GetCurrentAnimatorStateInfo(2).IsName(_dataAniamtions[i].nameAnimation)) {
                dataAniamtion = _dataAniamtions[i];
                break;
            }
        }

        // With no match, no ball is created and OnThrowMagicBall only logs an error.
        if (dataAniamtion == null) {
            Debug.LogError("Not finding dataAniamtion!");
            return;
        }


        if (dataAniamtion.typeAnimation == TypeAnimation.BOTH_HANDS) {
            Vector3 pointRightHand = _animator.GetBoneTransform(rightHand).position;
            Vector3 pointLeftHand = _animator.GetBoneTransform(leftHand).position;
            Ray rayBetwinPointRightAndLeft = new Ray(pointRightHand, pointLeftHand - pointRightHand);
            Vector3 middlePoint = rayBetwinPointRightAndLeft.GetPoint(Vector3.Distance(pointRightHand, pointLeftHand) / 2);
            magicBall = CreateMagicBall(middlePoint);
        }
        else {

            Vector3 pointHand = _animator.GetBoneTransform(dataAniamtion.typeAnimation == TypeAnimation.RIGHT_HAND ? rightHand : leftHand).position;
            magicBall = CreateMagicBall(pointHand);

        }

    }

    public void OnThrowMagicBall(CharLife targetCharacterCharLife) {


        if (dataAniamtion == null) {
            Debug.LogError("Not finding dataAniamtion!");
            return;
        }

        if (!magicBall) {
            return;
        }
        if (_animator == null) {
            _animator = transform.root.GetComponent<Animator>();
        }



        // Without a target, the ball flies straight along the caster root's forward direction.
        if (!targetCharacterCharLife) {
            magicBall.Throw(transform.root.forward, _speedMagicBall, transform.root, _magicBallLifeTime);
            magicBall = null;
            return;
        }

        if (dataAniamtion.typeAnimation == TypeAnimation.BOTH_HANDS) {
            Vector3 pointRightHand = _animator.GetBoneTransform(rightHand).position;
            Vector3 pointLeftHand = _animator.GetBoneTransform(leftHand).position;
            Ray rayBetwinPointRightAndLeft = new Ray(pointRightHand, pointLeftHand - pointRightHand);
            // The aim starts between the hands, where the ball is held.
            Vector3 middlePoint = rayBetwinPointRightAndLeft.GetPoint(Vector3.Distance(pointRightHand, pointLeftHand) / 2);

            Vector3 directionToTarget = (GetTargetPosition(targetCharacterCharLife.transform) - middlePoint).normalized;

            // SetVectorX removes the sideways part of the aim, so the throw stays in the caster's
            // forward-vertical plane.
            magicBall.Throw(SetVectorX(transform.root, directionToTarget), _speedMagicBall, transform.root, _magicBallLifeTime);
        }
        else {
            Vector3 pointHand = _animator.GetBoneTransform(dataAniamtion.typeAnimation == TypeAnimation.RIGHT_HAND ? rightHand : leftHand).position;

            Vector3 directionToTarget = (GetTargetPosition(targetCharacterCharLife.transform) - pointHand).normalized;
            magicBall.Throw(SetVectorX(transform.root, directionToTarget), _speedMagicBall, transform.root, _magicBallLifeTime);


        }
        // Releasing the reference stops Update from pulling the thrown ball back to the hands.
        magicBall = null;
    }

    private Vector3 GetTargetPosition(Transform target) {

        // The target's root must have a humanoid Animator with a Spine bone.
        Vector3 spinePosition = target.root.GetComponent<Animator>().GetBoneTransform(HumanBodyBones.Spine).position;

        return new Vector3(spinePosition.x, spinePosition.y, spinePosition.z);

    }

    private MagicBall CreateMagicBall(Vector3 pointCreate) {

        // The prefab must carry a MagicBall component; the ball is only positioned, and it keeps
        // the prefab's rotation.
        MagicBall mb = Instantiate(prefabBall).GetComponent<MagicBall>();
        mb.transform.position = pointCreate;

        return mb;
    }

    /// <summary>
    /// Works in the caster root's local space: the x (sideways) part is zeroed and the vector is
    /// turned back into world space without renormalizing. For example, local (0.6, 0, 0.8) becomes
    /// (0, 0, 0.8).
    /// </summary>
    private Vector3 SetVectorX(Transform human, Vector3 directionToTarget) {

        Vector3 directionHumanToTarget = transform.root.InverseTransformVector(directionToTarget);

        directionHumanToTarget.x = 0;

        directionHumanToTarget = transform.root.TransformVector(directionHumanToTarget);

        return directionHumanToTarget;
    }

}
