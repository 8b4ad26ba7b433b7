-- Seed of the game's database (StreamingAssets/torberix.jam). The build runs it on a new
-- database, and replaces every braced text with the quoted Security.Encrypt of that text.
-- Integer columns the game reads plainly hold plain integers; the rest are encrypted.

-- A: cars, read by position (Car.LoadCar). r is read by nothing; it keeps s..a1 in place.
CREATE TABLE A (a INTEGER PRIMARY KEY, b INTEGER, c INTEGER, d TEXT, e TEXT, f TEXT, g TEXT,
  h TEXT, i TEXT, j TEXT, k TEXT, l TEXT, m TEXT, n TEXT, o TEXT, p TEXT, q TEXT, r TEXT, s TEXT,
  t TEXT, u TEXT, v TEXT, w TEXT, x TEXT, y TEXT, z TEXT, a1 TEXT);
-- B: upgrades (Upgrade.LoadUpgrade); c is the UpgradeType number.
CREATE TABLE B (a INTEGER PRIMARY KEY, b INTEGER, c TEXT, d TEXT, e TEXT, f TEXT, g TEXT, h TEXT,
  i TEXT, j TEXT);
-- C: colours, r g b 0-255; e is the display order.
CREATE TABLE C (a INTEGER PRIMARY KEY, b TEXT, c TEXT, d TEXT, e INTEGER);
-- D: decals (Decal.LoadDecal); e is read by nothing.
CREATE TABLE D (a INTEGER PRIMARY KEY, b INTEGER, c INTEGER, d TEXT, e TEXT, f TEXT, g TEXT,
  h TEXT, i TEXT);
-- E: rims (Rim.LoadRim), F: spoilers (Spoiler.LoadSpoiler); e is read by nothing.
CREATE TABLE E (a INTEGER PRIMARY KEY, b INTEGER, c INTEGER, d TEXT, e TEXT, f TEXT, g TEXT);
CREATE TABLE F (a INTEGER PRIMARY KEY, b INTEGER, c INTEGER, d TEXT, e TEXT, f TEXT, g TEXT);
-- G: settings and records, H: missions, I: career; key b and value c both encrypted.
CREATE TABLE G (a INTEGER PRIMARY KEY, b TEXT, c TEXT);
CREATE TABLE H (a INTEGER PRIMARY KEY, b TEXT, c TEXT);
CREATE TABLE I (a INTEGER PRIMARY KEY, b TEXT, c TEXT);

-- a id, b colour, c window colour, d company, e name, f class, g spoiler, h decal, i rim,
-- j plate, k height, l weight, m max speed km/h, n acceleration, o steering, p brake, q order,
-- r, s owned, t selected, u in the garage, v odometer, w 0-100 km/h time, x braking distance,
-- y keys to unlock, z unlocked, a1 interior colour ids (the first one is applied).
-- 1 is owned and selected, 2 and 3 are bought (prices are CostManager's), 4 is locked by career
-- level (LockManager) and can be unlocked with keys, 21 is the tutorial car (SceneLoader), kept
-- out of the garage. Car 5 comes with the data update (Resources/TextFiles/Daldeza1); its
-- upgrades, rims, spoilers and decals are here.
INSERT INTO A VALUES
 (1, 3, 14, {Alpha}, {Coupe}, {D}, {Alpha Coupe Spoiler1}, {none}, {Alpha Coupe Tire1}, {ABC 123},
  {0}, {10}, {180}, {8}, {400}, {30}, {1}, NULL, {true}, {true}, {true}, {0}, {12}, {45}, {0},
  {false}, {2}),
 (2, 4, 14, {Alpha}, {Sedan}, {D}, {Alpha Sedan Spoiler1}, {none}, {Alpha Sedan Tire1}, {ABC 123},
  {0}, {10}, {200}, {10}, {450}, {35}, {2}, NULL, {false}, {false}, {true}, {0}, {11}, {42}, {0},
  {false}, {2}),
 (3, 1, 14, {Alpha}, {Sport}, {D}, {Alpha Sport Spoiler1}, {none}, {Alpha Sport Tire1}, {ABC 123},
  {0}, {10}, {230}, {13}, {550}, {40}, {3}, NULL, {false}, {false}, {true}, {0}, {9}, {38}, {0},
  {false}, {2}),
 (4, 5, 14, {Alpha}, {Racer}, {D}, {Alpha Racer Spoiler1}, {none}, {Alpha Racer Tire1}, {ABC 123},
  {0}, {10}, {260}, {15}, {650}, {45}, {4}, NULL, {false}, {false}, {true}, {0}, {8}, {35}, {3},
  {false}, {2}),
 (21, 2, 14, {Alpha}, {Turbo}, {D}, {Alpha Turbo Spoiler1}, {none}, {Alpha Turbo Tire1}, {ABC 123},
  {0}, {10}, {280}, {16}, {700}, {50}, {6}, NULL, {false}, {false}, {false}, {0}, {7}, {33}, {0},
  {false}, {2});

-- a id, b car, c type (0 maxSpeed, 1 accelaration, 2 steering, 3 maxBrake), d level, e amount,
-- f silver cost, g max level, h time the pending level is done, i done (False while waiting),
-- j shown amount (seconds, metres).
INSERT INTO B VALUES
 (1, 1, {0}, {0}, {10}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {10}),
 (2, 1, {1}, {0}, {1}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (3, 1, {2}, {0}, {30}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {30}),
 (4, 1, {3}, {0}, {2}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (5, 2, {0}, {0}, {10}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {10}),
 (6, 2, {1}, {0}, {1}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (7, 2, {2}, {0}, {30}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {30}),
 (8, 2, {3}, {0}, {2}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (9, 3, {0}, {0}, {10}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {10}),
 (10, 3, {1}, {0}, {1}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (11, 3, {2}, {0}, {30}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {30}),
 (12, 3, {3}, {0}, {2}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (13, 4, {0}, {0}, {10}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {10}),
 (14, 4, {1}, {0}, {1}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (15, 4, {2}, {0}, {30}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {30}),
 (16, 4, {3}, {0}, {2}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (17, 5, {0}, {0}, {10}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {10}),
 (18, 5, {1}, {0}, {1}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1}),
 (19, 5, {2}, {0}, {30}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {30}),
 (20, 5, {3}, {0}, {2}, {500}, {5}, {2000-01-01 00:00:00}, {True}, {-1});

-- 14 is the window colour Car.LoadCar starts from.
INSERT INTO C VALUES
 (1, {255}, {255}, {255}, 1),
 (2, {20}, {20}, {20}, 2),
 (3, {200}, {30}, {30}, 3),
 (4, {30}, {60}, {200}, 4),
 (5, {240}, {200}, {30}, 5),
 (6, {170}, {170}, {175}, 6),
 (14, {40}, {40}, {45}, 7);

-- a id, b car, c colour (-1 none), d name, e, f owned, g equipped, h colourable (True/False as
-- UpdateDecalColor matches it), i bonus. "none" is the stock decal.
INSERT INTO D VALUES
 (1, 1, -1, {none}, NULL, {true}, {true}, {False}, {0}),
 (2, 1, 1, {Stripes}, NULL, {false}, {false}, {True}, {0}),
 (3, 2, -1, {none}, NULL, {true}, {true}, {False}, {0}),
 (4, 2, 1, {Stripes}, NULL, {false}, {false}, {True}, {0}),
 (5, 3, -1, {none}, NULL, {true}, {true}, {False}, {0}),
 (6, 3, 1, {Stripes}, NULL, {false}, {false}, {True}, {0}),
 (7, 4, -1, {none}, NULL, {true}, {true}, {False}, {0}),
 (8, 4, 1, {Stripes}, NULL, {false}, {false}, {True}, {0}),
 (9, 5, -1, {none}, NULL, {true}, {true}, {False}, {0}),
 (10, 5, 1, {Stripes}, NULL, {false}, {false}, {True}, {0}),
 (11, 21, -1, {none}, NULL, {true}, {true}, {False}, {0});

-- a id, b car, c colour, d "<company> <name> TireN" (Tire1 is the stock rim), e, f owned,
-- g equipped.
INSERT INTO E VALUES
 (1, 1, 6, {Alpha Coupe Tire1}, NULL, {true}, {true}),
 (2, 1, 6, {Alpha Coupe Tire2}, NULL, {false}, {false}),
 (3, 2, 6, {Alpha Sedan Tire1}, NULL, {true}, {true}),
 (4, 2, 6, {Alpha Sedan Tire2}, NULL, {false}, {false}),
 (5, 3, 6, {Alpha Sport Tire1}, NULL, {true}, {true}),
 (6, 3, 6, {Alpha Sport Tire2}, NULL, {false}, {false}),
 (7, 4, 6, {Alpha Racer Tire1}, NULL, {true}, {true}),
 (8, 4, 6, {Alpha Racer Tire2}, NULL, {false}, {false}),
 (9, 5, 6, {Alpha Rally Tire1}, NULL, {true}, {true}),
 (10, 5, 6, {Alpha Rally Tire2}, NULL, {false}, {false}),
 (11, 21, 6, {Alpha Turbo Tire1}, NULL, {true}, {true});

-- Spoilers, as the rims: "<company> <name> SpoilerN", Spoiler1 the stock one.
INSERT INTO F VALUES
 (1, 1, 1, {Alpha Coupe Spoiler1}, NULL, {true}, {true}),
 (2, 1, 1, {Alpha Coupe Spoiler2}, NULL, {false}, {false}),
 (3, 2, 1, {Alpha Sedan Spoiler1}, NULL, {true}, {true}),
 (4, 2, 1, {Alpha Sedan Spoiler2}, NULL, {false}, {false}),
 (5, 3, 1, {Alpha Sport Spoiler1}, NULL, {true}, {true}),
 (6, 3, 1, {Alpha Sport Spoiler2}, NULL, {false}, {false}),
 (7, 4, 1, {Alpha Racer Spoiler1}, NULL, {true}, {true}),
 (8, 4, 1, {Alpha Racer Spoiler2}, NULL, {false}, {false}),
 (9, 5, 1, {Alpha Rally Spoiler1}, NULL, {true}, {true}),
 (10, 5, 1, {Alpha Rally Spoiler2}, NULL, {false}, {false}),
 (11, 21, 1, {Alpha Turbo Spoiler1}, NULL, {true}, {true});

-- Every key StaticValues.LoadData reads or the game updates, with its first-start value.
INSERT INTO G (b, c) VALUES
 ({a1}, {3}), ({a2}, {on}), ({a3}, {on}), ({a4}, {on}), ({a5}, {false}), ({a6}, {0}),
 ({a7}, {0}), ({a8}, {none}),
 ({b1}, {Player}), ({b2}, {0}), ({b3}, {none}), ({b4}, {false}), ({b5}, {1}), ({b6}, {0}),
 ({b7}, {5000}), ({b8}, {0}), ({b9}, {none}), ({b10}, {5}), ({b11}, {0}), ({b12}, {20}),
 ({b13}, {0}),
 ({c1}, {0}), ({c2}, {0}), ({c3}, {0}), ({c4}, {0}), ({c5}, {0}), ({c6}, {0}), ({c7}, {0}),
 ({d1}, {0}), ({d2}, {0}), ({d3}, {0}), ({d4}, {0}), ({d5}, {0}), ({d6}, {0}), ({d7}, {0}),
 ({e1}, {0}), ({e2}, {0}), ({e3}, {0}), ({e4}, {0}), ({e5}, {0}), ({e6}, {0}), ({e7}, {0}),
 ({e10}, {0}), ({e11}, {0}), ({e12}, {0}), ({e13}, {0}), ({e14}, {0}), ({e15}, {0}), ({e16}, {0}),
 ({e20}, {0}), ({e21}, {0}), ({e22}, {0}), ({e23}, {0}), ({e24}, {0}), ({e25}, {0}), ({e26}, {0}),
 ({e30}, {0}), ({e31}, {0}), ({e32}, {0}), ({e33}, {0}), ({e34}, {0}), ({e35}, {0}), ({e36}, {0}),
 ({f1}, {0}), ({f2}, {0}), ({f3}, {0}), ({f4}, {0}), ({f5}, {0}), ({f6}, {0}),
 ({g1}, {0}), ({g2}, {0}), ({g3}, {0}), ({g4}, {0}), ({g5}, {0}),
 ({h1}, {0}), ({h2}, {0}), ({h3}, {0}), ({h4}, {0}), ({h5}, {0}),
 ({i1}, {0}), ({i2}, {0}), ({i3}, {0}), ({i4}, {0}), ({i5}, {0}), ({i6}, {0}),
 ({j1}, {0}), ({j2}, {0}), ({j3}, {0}), ({j4}, {0}), ({j5}, {0}), ({j6}, {0}),
 ({k1}, {0}), ({k2}, {0}), ({k3}, {0}), ({k4}, {0}), ({k5}, {0}), ({k6}, {0}),
 ({l}, {0}),
 ({m1}, {True}), ({m2}, {false}), ({m3}, {touch}), ({m4}, {2000-01-01 00:00:00}), ({m5}, {0}),
 ({m6}, {0}), ({m7}, {0}), ({m8}, {0}), ({m9}, {0}), ({m10}, {0}), ({m11}, {0}), ({m12}, {0}),
 ({m13}, {false}), ({m14}, {false}), ({m15}, {false}), ({m16}, {0}), ({m17}, {0}), ({m18}, {0}),
 ({m19}, {}),
 ({n1}, {2000-01-01 00:00:00}), ({n2}, {0}), ({n3}, {0}), ({n4}, {0}), ({n5}, {0}), ({n6}, {0}),
 ({n7}, {0}), ({n8}, {0}),
 ({o}, {});
