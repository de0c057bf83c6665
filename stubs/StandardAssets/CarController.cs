// Stand-in for Unity Standard Assets' CarController (Vehicles/Car): drives the car's Rigidbody
// directly (no wheel physics): drive force, brakes and steering that turns the car with its speed.
using System;
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
    public class CarController : MonoBehaviour
    {
        const float WheelRadius = 0.4f, WheelBase = 2.5f;

        public GameObject[] m_WheelMeshes = new GameObject[0];
        public float m_MaximumSteerAngle = 25f;
        public float m_FullTorqueOverAllWheels = 2500f;
        public float m_ReverseTorque = 500f;
        public float m_BrakeTorque = 20000f;
        public float m_MaxHandbrakeTorque = 100000000f;
        public float m_Topspeed = 55f; // units per second

        // As the asset: accel 0..1 drives, footbrake -1..0 brakes (reverses once stopped), handbrake 0..1.
        public void Move(float steering, float accel, float footbrake, float handbrake)
        {
            steering = Math.Clamp(steering, -1f, 1f);
            accel = Math.Clamp(accel, 0f, 1f);
            footbrake = -Math.Clamp(footbrake, -1f, 0f);
            handbrake = Math.Clamp(handbrake, 0f, 1f);

            Rigidbody rb = GetComponent<Rigidbody>();
            float dt = Time.fixedDeltaTime;
            Vector3 v = rb.velocity;
            float speed = Vector3.Dot(v, transform.forward);
            bool forward = speed > 0.5f;
            float brake = Math.Max(handbrake * m_MaxHandbrakeTorque, forward ? footbrake * m_BrakeTorque : 0f);
            speed = Math.Sign(speed) * Math.Max(Math.Abs(speed) - brake / WheelRadius / rb.mass * dt, 0f);

            float yaw = speed * MathF.Tan(steering * m_MaximumSteerAngle * MathF.PI / 180f) / WheelBase * dt * 180f / MathF.PI;
            transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * transform.rotation;
            // The tyres grip: the velocity turns with the car.
            rb.velocity = transform.forward * speed + Vector3.up * v.y;

            float torque = accel * m_FullTorqueOverAllWheels - (forward ? 0f : footbrake * m_ReverseTorque);
            if (Math.Abs(speed) < m_Topspeed || speed * torque < 0f)
            {
                rb.AddForce(transform.forward * (torque / WheelRadius));
            }
        }
    }
}
