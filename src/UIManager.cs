/*
 * Keeps the on-screen queue of repair commands and applies their outcomes. AddCommand spawns a
 * weapon or shield card at the panel's right edge and appends it to the list. Update counts every
 * card down; an expired shield card costs a life, and Lose is called when lives reach zero.
 * ShipSystem calls FulfillCommand after a repair, which for weapons destroys a random enemy and
 * checks for a win. Every removal repacks the target positions of the remaining cards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Threading;
using TMPro;
using UnityEngine;

public class UIManager : MonoBehaviour
{
  public GameObject spaceIndicator;
  public GameObject commandsListPanel;
  public GameObject commandWeaponPrefab;
  public GameObject commandShieldsPrefab;
  public GameObject enemiesContainer;
  private List<Command> commandsList;
  private readonly System.Random _rand = new System.Random();
  public Ship ship;

  public int life = 3;

  const int COMMAND_SPACING = 5;
  const int COMMAND_WIDTH = 160;

  void Start()
  {
    commandsList = new List<Command>();

    var width = gameObject.GetComponent<RectTransform>().rect.width;

    commandsListPanel.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
  }

  private void Update() {
    foreach (var command in commandsList) {
      command.Timeout -= Time.deltaTime;
    }

    var disable = commandsList.Where(command => command.Timeout <= 0);

    foreach (var command in disable) {
      if(command.Type == SystemType.Shields) {
        life--;
        FindObjectOfType<AudioManager>().PlayLoseLife();
        if(life <= 0) {
          GameObject.FindGameObjectWithTag("WinLoseManager").GetComponent<WinManager>().Lose();
        }
      }
      ship.DisableSystem(command.SystemId, command.Type);
      RemoveCommand(command);
      // Only the first expired command is handled each frame, because RemoveCommand changes the
      // list and moving the enumerator on afterwards would throw. Any other expired commands are
      // handled in later frames.
      break;
    }
  }

  public void AddCommand(int systemId, SystemType type, PartType partType, float timeout) {
    GameObject prefab;
    switch (type) {
      case SystemType.Weapons:
        prefab = Instantiate(commandWeaponPrefab, commandsListPanel.transform);
        break;
      case SystemType.Shields:
        prefab = Instantiate(commandShieldsPrefab, commandsListPanel.transform);
        break;
      default:
        throw new ArgumentOutOfRangeException(nameof(type), type, null);
    }
    
    var pos = prefab.transform.localPosition;
    var width = gameObject.GetComponent<RectTransform>().rect.width;

    pos.x = width;
    prefab.transform.localPosition = pos;
    
    var command = prefab.GetComponent<Command>();
    
    command.SetMaxTimeout(timeout);
    command.SystemId = systemId;
    command.Type = type;
    command.PartType = partType;
    command.Timeout = timeout;
    
    // Cards are laid out left to right: the first at 5, and each later one 160 plus 5 past the
    // previous, giving 5, 170, 335.
    if (commandsList.Count == 0) {
      command.TargetPosition = COMMAND_SPACING;
    }
    else {
      command.TargetPosition =
        commandsList[commandsList.Count - 1].TargetPosition + COMMAND_WIDTH + COMMAND_SPACING;
    }

    commandsList.Add(command);
  }

  public void FulfillCommand(int systemId, SystemType type) {
    if (type == SystemType.Weapons) 
    {
      // Destroy random enemy
      var enemy = enemiesContainer.transform.GetChild(_rand.Next(0, enemiesContainer.transform.childCount));
      // Detaching the enemy first makes childCount drop at once, since Destroy only takes effect
      // at the end of the frame, so the win check below sees the new count.
      enemy.transform.parent = null;
      Destroy(enemy.gameObject); 
      FindObjectOfType<AudioManager>().PlayDestroyEnemy();
      
      // Check win condition.
      if (enemiesContainer.transform.childCount <= 0)
      {
        GameObject.FindGameObjectWithTag("WinLoseManager").GetComponent<WinManager>().Win();
      }
    }

    // Find returns null when no card matches, and RemoveCommand ignores null.
    RemoveCommand(commandsList.Find(cmd => cmd.SystemId == systemId && cmd.Type == type));
  }

  private void RemoveCommand(Command command) {
    if (command) {

      Destroy(command.gameObject);
      commandsList.Remove(command);

      for (int i = 0; i < commandsList.Count; i++) {
        commandsList[i].TargetPosition = i * COMMAND_WIDTH + (i + 1) * COMMAND_SPACING;
      }
    }
  }

  public bool IsCommandListEmpty()
  {
    return commandsList.Count == 0;
  }
}
