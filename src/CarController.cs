/*
 * Declares an empty MonoBehaviour component with no fields or per-frame logic.
 */
using UnityEngine;
using EVP;

public class CarController : MonoBehaviour
{

}
