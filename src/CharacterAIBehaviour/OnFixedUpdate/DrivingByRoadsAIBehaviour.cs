/*
 * Steers an AI-driven car along a road path and is called every physics step while the character
 * is seated in a vehicle. It builds a path of world points through
 * StaticDrivingByRoadsPathBuilder, moves an index along it as each point is reached, and turns the
 * next point's position relative to the car into steering, throttle and brake axes on the vehicle
 * adapter. While heading for a point ahead, it casts a fan of forward rays at most every 0.5 s and
 * overrides those axes to slow, steer round or stop. Without a path it holds the car still.
 */
using UnityEngine;

namespace CharacterAIBehaviour.OnFixedUpdate
{
    public class DrivingByRoadsAIBehaviour : AIBehaviour
    {
        Vector3[] currentPath = new Vector3[0];
        /// <summary>
        /// -1 means there is no active path; otherwise this is the index of the point being driven
        /// to.
        /// </summary>
        int currentPathProgress = -1;

        Transform _carTransform;
        Rigidbody _carRigidbody;

        private GTAVehicleAdapter _vehicle;
        private Transform _currentWayPoint;

        private float _driverSitPlaceOffsetByZ;

        private const float _obstacleDetectInterval = 0.5f;
        private float _nextDetectOstacleTime = 0;
        /// <summary>
        /// Obstacle result: negative infinity when all rays are clear, a value from -1 to 1 for a
        /// static blocker's side, positive infinity for a hit on something with a Rigidbody.
        /// </summary>
        private float _ostacleDetected = float.NegativeInfinity;

        public DrivingByRoadsAIBehaviour(AICharacter character) : base(character) { }

        public override void OnFixedUpdate()
        {
            if (_characterController.SitInCarController == null)
            {
                return;
            }
            if (_characterController.SitInCarController.Vehicle == null)
            {
                return;
            }

            // Entering a different vehicle recaches its transform, body and driver-seat Z offset,
            // which is used as the origin of the obstacle rays.
            if (_characterController.SitInCarController.Vehicle != _vehicle)
            {
                _vehicle = _characterController.SitInCarController.Vehicle;
                _carTransform = _vehicle.transform;
                _carRigidbody = _vehicle.GetComponent<Rigidbody>();
                _currentWayPoint = null;
                _driverSitPlaceOffsetByZ = _characterController.SitInCarController.CurrentCar.DriverSeatPlace.localPosition.z; 
            }

            if (currentPathProgress < 0)
            {
                StaticDrivingByRoadsPathBuilder.CalculatePathByRoads(_carTransform, StaticDrivingByRoadsPathBuilder.GetRandomTargetPosition(_carTransform.position, _carTransform.forward), out currentPath);
                // A random target ahead whose path ends within 30 units is replaced by one behind
                // the car; if both give empty paths, the index stays -1 and the build is retried
                // on the next step.
                if (currentPath.Length > 0 && Vector3.Distance(currentPath[currentPath.Length - 1], _carTransform.position) < 30f)
                {
                    StaticDrivingByRoadsPathBuilder.CalculatePathByRoads(_carTransform, StaticDrivingByRoadsPathBuilder.GetRandomTargetPosition(_carTransform.position, -_carTransform.forward), out currentPath);
                }
                if (currentPath.Length > 0)
                {
                    currentPathProgress = 0;
                }
            }

            // A point counts as reached within 4 units; passing the last one sets the index back
            // to -1 so the next step builds a fresh path.
            if (currentPathProgress >= 0 && Vector3.Distance(_carTransform.position, currentPath[currentPathProgress]) < 4f)
            {
                currentPathProgress++;
                if (currentPathProgress >= currentPath.Length)
                {
                    currentPathProgress = -1;
                }
            }

            Vector3 relVelocity = _carTransform.InverseTransformVector(_carRigidbody.velocity);
            Vector3 wayPoint;
            if (currentPathProgress < 0)
            {
                wayPoint = _carTransform.position;
                _vehicle.HorizontalAxis = 0;
                // With no path, the car is held still: throttle if it rolls backward faster than
                // 0.5 and brake if it moves forward faster than 0.5.
                if (relVelocity.z < -0.5f)
                {
                    _vehicle.VerticalAxis = 1;
                }
                else
                {
                    _vehicle.VerticalAxis = 0;
                }
                if (relVelocity.z > 0.5f)
                {
                    _vehicle.BrakeAxis = 1;
                }
                else
                {
                    _vehicle.BrakeAxis = 0;
                }
            }
            else
            {
                wayPoint = currentPath[currentPathProgress];
                Vector3 relDir = _carTransform.InverseTransformPoint(wayPoint);
                // Steering is the lateral part of the unit direction, so a point 45° to the side
                // gives about 0.71.
                float steering = relDir.normalized.x;
                float verticalAxis = 0f;
                float brakeAxis = 0f;
                if (relDir.z > 0f)
                {
                    // Delay is the time to reach the point at the current forward speed; for
                    // example, 20 units ahead at 10 per second gives 2 s, which is neither above 5
                    // nor below 1, so the car coasts.
                    float delay = 100f;
                    if (relVelocity.z > 0)
                    {
                        delay = relDir.z / relVelocity.z;
                    }
                    if (delay > 5f)
                    {
                        verticalAxis = 1;
                    }
                    if (delay < 1f)
                    {
                        brakeAxis = 1;
                    }

                    // Rays look twice the forward speed ahead; the result is read from the field,
                    // not the return value.
                    DynamicDetectObstacle(relVelocity.z * 2f);

                    if (_ostacleDetected > float.NegativeInfinity)
                    {
                        // Static blocker: brake above 2 units per second, otherwise creep forward.
                        if (_ostacleDetected >= -1 && _ostacleDetected <= 1)
                        {
                            if (relVelocity.z > 2f)
                            {
                                brakeAxis = 1;
                                verticalAxis = 0;
                            }
                            else
                            {
                                verticalAxis = 1;
                                brakeAxis = 0;
                            }

                            if (relVelocity.z < 4f)
                            {
                                // Only below 4 units per second does it swerve: a positive value
                                // (block found among the right-hand rays) steers -1, a negative
                                // one steers +1.
                                steering = _ostacleDetected > 0 ? -1 : 1;
                            }
                            else
                            {
                                steering = 0;
                            }
                        }
                        else
                        {
                            // A Rigidbody in the way gives no throttle, and it brakes unless
                            // nearly stopped.
                            verticalAxis = 0;
                            if (relVelocity.z > 0.5f)
                            {
                                brakeAxis = 1;
                            }
                            else
                            {
                                brakeAxis = 0;
                            }
                        }
                    }
                }
                else
                {
                    // A point behind or level with the car only brakes.
                    verticalAxis = 0f;
                    brakeAxis = 1f;
                }

                if (relVelocity.z < 0)
                {
                    // Steering is inverted while rolling backward, since the wheels turn the car
                    // the opposite way in reverse.
                    steering *= -1;
                }

                _vehicle.HorizontalAxis = steering;
                _vehicle.VerticalAxis = verticalAxis;
                _vehicle.BrakeAxis = brakeAxis;
            }
        }
        
        /// <summary>
        /// Функция взыскания масштаба обходов других объетков во избежании коллизий.
        /// </summary>
        private float DynamicDetectObstacle(float distanse)
        {
            // Between scans the cached result is returned unchanged.
            if (Time.time < _nextDetectOstacleTime)
            {
                return _ostacleDetected;
            }
            // The ray length is kept between 2.5 and 100 units, so a stopped car still looks 2.5
            // ahead.
            distanse = Mathf.Clamp(distanse, 2.5f, 100f);
            // Seeded at 1 so that a hit on the first, rightmost ray reports 1.
            _ostacleDetected = 1.0f;
            _nextDetectOstacleTime = Time.time + _obstacleDetectInterval;
            // in front of character.
            for (float lat = 1.25f; lat >= -1.25f; lat -= 0.5f)
            {
                Vector3 origin = _carTransform.position + _carTransform.up + _carTransform.forward * _driverSitPlaceOffsetByZ + _carTransform.right * lat;
                Debug.DrawLine(origin ,origin + _carTransform.forward * distanse, Color.white, 0.5f);
                RaycastHit[] hits = Physics.RaycastAll(origin, _carTransform.forward, distanse);
                foreach (RaycastHit hit in hits)
                {
                    // Hits whose root is the car transform are skipped; the first other hit ends
                    // the scan.
                    if (hit.transform.root != _carTransform)
                    {
                        // avoid people.
                        if (hit.transform.root.GetComponent<Rigidbody>())
                        {
                            _ostacleDetected = float.PositiveInfinity;
                        }
                        // For a static hit, the value is that of the last clear ray: if the rays
                        // at 1.25 and 0.75 are clear and the one at 0.25 hits, it returns
                        // 0.75/1.25 = 0.6.
                        return _ostacleDetected;
                    }
                }
                _ostacleDetected = lat / 1.25f;
            }
            // Reaching here means no ray hit anything but the car.
            _ostacleDetected = float.NegativeInfinity;
            return _ostacleDetected;
        }
    }
}
