-- The game's tables; Yosh builds the database from this script at first use.
CREATE TABLE GameParameters (Name TEXT PRIMARY KEY, Value TEXT);
INSERT INTO GameParameters (Name, Value) VALUES
 ('ScoreForWave', '100'),
 ('ScoreForDrop', '3'),
 ('DropFallSpeed', '300'),
 ('DropBufferPercent', '10'),
 ('DropBufferBlockTimer', '2'),
 ('WaterHeight', '274'),
 ('NumberOfDropsForStreak', '3'),
 ('HideBanner', '0'),
 ('ScoreForFirstRoulette', '700'),
 ('ScoreForOtherRoulette', '7000');

-- One row a gate, numbered from 1 (GetNextGate moves its counter on before the lookup): drops to
-- release (DropMin..DropMax) with ReleaseMin..ReleaseMax seconds between them from the first Colors
-- colours; a gate with Combo > 0 plays that many random combos of level <= Colors instead.
CREATE TABLE ReleaseManager (Gate TEXT PRIMARY KEY, DropMin TEXT, DropMax TEXT, ReleaseMin TEXT, ReleaseMax TEXT, Colors TEXT, Combo TEXT);
INSERT INTO ReleaseManager (Gate, DropMin, DropMax, ReleaseMin, ReleaseMax, Colors, Combo) VALUES
 ('1', '3', '5', '1.4', '1.8', '2', '0'),
 ('2', '4', '6', '1.2', '1.6', '2', '0'),
 ('3', '5', '7', '1.1', '1.5', '3', '0'),
 ('4', '0', '0', '0', '0', '3', '1'),
 ('5', '6', '8', '1.0', '1.4', '4', '0'),
 ('6', '6', '9', '0.9', '1.3', '4', '0'),
 ('7', '0', '0', '0', '0', '4', '2'),
 ('8', '8', '10', '0.8', '1.2', '5', '0'),
 ('9', '8', '12', '0.7', '1.1', '6', '0'),
 ('10', '0', '0', '0', '0', '6', '2'),
 ('11', '10', '14', '0.6', '1.0', '7', '0');

-- One row a drop of a combo: ComboIndex 1..n in order, DropLocation a column 1..13, DropColor 1..7
-- (8: random among the first ComboLevel colours), TTN seconds until the next drop.
CREATE TABLE Combos (ComboID TEXT, ComboIndex TEXT, ComboLevel TEXT, DropLocation TEXT, DropColor TEXT, TTN TEXT);
INSERT INTO Combos (ComboID, ComboIndex, ComboLevel, DropLocation, DropColor, TTN) VALUES
 ('1', '1', '2', '1', '1', '0.4'),
 ('1', '2', '2', '3', '1', '0.4'),
 ('1', '3', '2', '5', '1', '0.8'),
 ('1', '4', '2', '9', '2', '0.4'),
 ('1', '5', '2', '11', '2', '0.4'),
 ('1', '6', '2', '13', '2', '1.0'),
 ('2', '1', '3', '7', '3', '0.5'),
 ('2', '2', '3', '6', '3', '0.5'),
 ('2', '3', '3', '5', '3', '0.8'),
 ('2', '4', '3', '8', '8', '0.6'),
 ('2', '5', '3', '9', '8', '0.6'),
 ('3', '1', '4', '2', '4', '0.5'),
 ('3', '2', '4', '12', '4', '0.5'),
 ('3', '3', '4', '4', '4', '0.7'),
 ('3', '4', '4', '10', '1', '0.5'),
 ('3', '5', '4', '6', '1', '0.5'),
 ('3', '6', '4', '8', '1', '1.0'),
 ('4', '1', '6', '13', '5', '0.4'),
 ('4', '2', '6', '11', '5', '0.4'),
 ('4', '3', '6', '9', '5', '0.6'),
 ('4', '4', '6', '5', '6', '0.4'),
 ('4', '5', '6', '3', '6', '0.4'),
 ('4', '6', '6', '1', '6', '0.8'),
 ('4', '7', '6', '7', '8', '1.0'),
 ('5', '1', '7', '7', '7', '0.4'),
 ('5', '2', '7', '7', '7', '0.4'),
 ('5', '3', '7', '7', '7', '0.8'),
 ('5', '4', '7', '3', '8', '0.5'),
 ('5', '5', '7', '11', '8', '0.5');

CREATE TABLE InterstitialPriority (Provider TEXT, Priority TEXT);
INSERT INTO InterstitialPriority (Provider, Priority) VALUES
 ('InMobi', '1'),
 ('Chartboost', '2'),
 ('AppLovin', '3'),
 ('CrossPromotion', '4');

CREATE TABLE BannerPriority (Provider TEXT, Priority TEXT);
INSERT INTO BannerPriority (Provider, Priority) VALUES
 ('InMobi', '1'),
 ('MillenialMedia', '2');
