/*
 * Empty base type; ShowWindowData carries an instance of it as contextData.
 */
using UnityEngine;

public class BaseWindowContextData {
}
